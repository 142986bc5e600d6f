/*
 * Lists main tasks or achievements as a scrolling column of cells and lets the player claim those
 * that are ready. SelectTab records the tab and calls RefreshList. RefreshList rebuilds that tab's
 * sorted data list, destroys the old cells and clones the template once per entry, binding each
 * claim button to its row index. A claim is checked against the current list and sent through
 * CClientSendMessage. The reward events show the popup and rebuild the list, as does the
 * refresh-all event. The guide methods reach the same cells and claim path by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The task window: the main tasks open now and the achievements (each group at its present stage),
/// each with its progress; those that can be received are listed first and claimed with their
/// button, and the reward popup then shows what they gave.
/// </summary>
public class UITask : SingletonUI<UITask>
{
    /// <summary>
    /// Height of one row. Cell i is centred 140 × (i + 0.5) below the content top, and 4 rows make
    /// the content 560 high.
    /// </summary>
    private const float Cell_Height = 140f;
    /// <summary>
    /// Highest cell index that gets the entry tween; with 10 cells, only cells 0 to 5 animate and
    /// the rest simply appear.
    /// </summary>
    private const int Tween_Max_Index = 5;

    private UITaskMono mono;
    /// <summary>
    /// Picks the list that RefreshList builds and that ClickGetReward indexes into, so a claim
    /// index always refers to the tab shown.
    /// </summary>
    private bool is_achievement_tab;
    private List<TaskData> task_list = new List<TaskData>();
    private List<AchievementData> achieve_list = new List<AchievementData>();
    /// <summary>
    /// The live cells, in the same order as the open tab's data list; every rebuild replaces them.
    /// </summary>
    private List<Lib_Task> cell_list = new List<Lib_Task>();

    public UITask()
    {
        assetName = "UI_Task";
        type = EUIType.Task;
        IsMain = true;
        IsNeedMask = true;
        appear_type = EUIAppearType.TransformBig;
    }

    public UITaskMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UITaskMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = GetUIMono<UITaskMono>();
        if (mono == null)
        {
            return;
        }
        Register(mono.button_close, Close);
        Register(mono.button_task, ClickTaskTab);
        Register(mono.button_achievement, ClickAchievementTab);
        mono.obj_task_temp.SetActive(false);
        EventRegister(true);
        SelectTab(false);
    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    private void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<EventManager>.Instance.TaskGetReward += OnTaskGetReward;
            Singleton<EventManager>.Instance.AchieveGetReward += OnAchieveGetReward;
            Singleton<EventManager>.Instance.RefreshAllTaskData += OnRefreshAllTaskData;
        }
        else
        {
            Singleton<EventManager>.Instance.TaskGetReward -= OnTaskGetReward;
            Singleton<EventManager>.Instance.AchieveGetReward -= OnAchieveGetReward;
            Singleton<EventManager>.Instance.RefreshAllTaskData -= OnRefreshAllTaskData;
        }
    }

    private void ClickTaskTab()
    {
        SelectTab(false);
    }

    private void ClickAchievementTab()
    {
        SelectTab(true);
    }

    private void SelectTab(bool _is_achievement)
    {
        is_achievement_tab = _is_achievement;
        mono.button_task.transform.Find("obj_select").gameObject.SetActive(!_is_achievement);
        mono.button_achievement.transform.Find("obj_select").gameObject.SetActive(_is_achievement);
        RefreshList(true);
    }

    #region List
    /// <summary>
    /// Sort key: canReceive gives 0, normal gives 1, and any other state gives 2, so ready entries
    /// rise to the top and finished ones sink.
    /// </summary>
    private static int StateOrder(TaskData.Enum_TaskState _state)
    {
        switch (_state)
        {
            case TaskData.Enum_TaskState.canReceive:
                return 0;
            case TaskData.Enum_TaskState.normal:
                return 1;
        }
        return 2;
    }

    private void BuildTaskList()
    {
        task_list.Clear();
        List<TaskData> _list = Singleton<TaskManager>.Instance.TaskList(ETaskType.MainTask);
        if (_list != null)
        {
            task_list.AddRange(_list);
        }
        // Ties within a state fall back to SortIndex: a normal task with SortIndex 3 comes before
        // a normal one with 7, and both come after any task that can be received.
        task_list.Sort((a, b) =>
        {
            int _order = StateOrder(a.TaskState).CompareTo(StateOrder(b.TaskState));
            return _order != 0 ? _order : a.SortIndex.CompareTo(b.SortIndex);
        });
    }

    /// <summary>
    /// Each achievement group shows its first stage not yet claimed, or its last one once all are;
    /// the numbered stages come first and the group's main stage last.
    /// </summary>
    private void BuildAchieveList()
    {
        achieve_list.Clear();
        TaskManager _manager = Singleton<TaskManager>.Instance;
        foreach (int _key in _manager.AchievementDic.Keys)
        {
            List<AchievementData> _stages = _manager.GetChildAchieveData(_key);
            // Sorted by PartID so that Find below walks the stages from first to last.
            _stages.Sort((a, b) => a.PartID.CompareTo(b.PartID));
            // The main stage (PartID 0) has the group's largest target, so it comes after the others.
            AchievementData _main = _manager.GetMainAchieveData(_key);
            if (_main != null)
            {
                _stages.Add(_main);
            }
            if (_stages.Count == 0)
            {
                continue;
            }
            // With stages 1, 2, 3 and the main stage, where 1 and 2 are finished, stage 3 is
            // shown; if all are finished, Find gives null and the last stage is used.
            AchievementData _shown = _stages.Find(a => a.TaskState != TaskData.Enum_TaskState.finish);
            achieve_list.Add(_shown ?? _stages[_stages.Count - 1]);
        }
        achieve_list.Sort((a, b) =>
        {
            int _order = StateOrder(a.TaskState).CompareTo(StateOrder(b.TaskState));
            return _order != 0 ? _order : a.SortIndex.CompareTo(b.SortIndex);
        });
    }

    /// <summary>
    /// Rebuilds the cells of the open tab; a tweened build reports ui_menu_content_show once its cells
    /// are in.
    /// </summary>
    private void RefreshList(bool _is_tween)
    {
        if (is_achievement_tab)
        {
            BuildAchieveList();
        }
        else
        {
            BuildTaskList();
        }
        // This count sets the content height, the empty hint and the number of cells made.
        int _count = is_achievement_tab ? achieve_list.Count : task_list.Count;

        // Old cells are destroyed rather than reused, so their button listeners go with them and
        // no stale index can fire.
        for (int i = 0; i < cell_list.Count; i++)
        {
            UnityEngine.Object.Destroy(cell_list[i].gameObject);
        }
        cell_list.Clear();
        Vector2 _size = mono.rect_task_content.sizeDelta;
        _size.y = _count * Cell_Height;
        mono.rect_task_content.sizeDelta = _size;
        mono.obj_empty.SetActive(_count == 0);

        for (int i = 0; i < _count; i++)
        {
            GameObject _go = UnityEngine.Object.Instantiate(mono.obj_task_temp);
            _go.name = string.Format("task_{0}", i);
            _go.SetActive(true);
            RectTransform _rect = _go.GetComponent<RectTransform>();
            Utility.SetRectTransformToParent(_rect, mono.rect_task_content);
            _rect.anchoredPosition = new Vector2(0f, -Cell_Height * (i + 0.5f));
            Lib_Task _lib = _go.GetComponent<Lib_Task>();
            if (is_achievement_tab)
            {
                AchievementData _data = achieve_list[i];
                _lib.Refresh(_data.TaskName, _data.TaskDes, _data.FinishCount, _data.Condition, _data.RewardList, _data.TaskState);
            }
            else
            {
                TaskData _data = task_list[i];
                _lib.Refresh(_data.TaskName, _data.TaskDes, _data.FinishCount, _data.Condition, _data.RewardList, _data.TaskState);
            }
            // Copied on each pass so each listener keeps its own row rather than sharing the loop
            // variable.
            int _index = i;
            // Named after its row, so each claim button can be told apart and pressed by name.
            _lib.button_get.name = string.Format("button_get_{0}", i);
            _lib.button_get.onClick.AddListener(() => ClickGetReward(_index));
            cell_list.Add(_lib);
        }

        // Red points come from the manager's data, not the built lists, so the hidden tab's marker
        // stays current too.
        UIUtility.SetRedPoint(mono.button_task, Singleton<TaskManager>.Instance.TaskList(ETaskType.MainTask) is List<TaskData> _main
            && _main.Exists(a => a.TaskState == TaskData.Enum_TaskState.canReceive));
        UIUtility.SetRedPoint(mono.button_achievement, Singleton<TaskManager>.Instance.AchievementCanReceive() > 0);

        if (!_is_tween)
        {
            return;
        }
        // 3 cells give 2 and 10 cells give 5. An empty list gives -1 and reports
        // ui_menu_content_show at once, since no tween would report it.
        int _last = Mathf.Min(cell_list.Count - 1, Tween_Max_Index);
        if (_last < 0)
        {
            CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show);
            return;
        }
        for (int i = 0; i <= _last; i++)
        {
            // Only the last tweened cell carries the callback, so each tweened build reports once.
            UIUtility.TweenScrollItem(EUIAppearType.PopLeft, cell_list[i].GetComponent<RectTransform>(), i, _last, 0.1f, 0.25f, 1f, 0.05f,
                i == _last ? () => CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show) : null);
        }
    }
    #endregion

    #region Reward
    private void ClickGetReward(int _index)
    {
        if (is_achievement_tab)
        {
            // The index was bound when the cell was made; these checks stop a claim for a row that
            // is out of range or not ready.
            if (_index < 0 || _index >= achieve_list.Count || achieve_list[_index].TaskState != TaskData.Enum_TaskState.canReceive)
            {
                return;
            }
            Singleton<CClientSendMessage>.Instance.SendGetAchieveReward(achieve_list[_index]);
        }
        else
        {
            if (_index < 0 || _index >= task_list.Count || task_list[_index].TaskState != TaskData.Enum_TaskState.canReceive)
            {
                return;
            }
            Singleton<CClientSendMessage>.Instance.SendGetTaskReward(task_list[_index]);
        }
    }

    /// <summary>
    /// Answers a task claim by showing what it gave, then rebuilds from the manager's current data
    /// without the tween.
    /// </summary>
    private void OnTaskGetReward(TaskData _data)
    {
        ShowReward(_data.RewardList);
        RefreshList(false);
    }

    private void OnAchieveGetReward(AchievementData _data)
    {
        ShowReward(_data.RewardList);
        RefreshList(false);
    }

    private void ShowReward(List<RewardData> _list)
    {
        if (_list == null || _list.Count == 0)
        {
            return;
        }
        Singleton<UIHandler>.Instance.CreateUI<UIOwnItem, UIOwnItemMono>(EUIDepth.MainFront);
        // The popup adds to the counts it is given, so it gets copies of the task's rewards.
        List<RewardData> _copy = new List<RewardData>();
        for (int i = 0; i < _list.Count; i++)
        {
            _copy.Add(new RewardData(_list[i].Type, _list[i].ItemID, _list[i].Num));
        }
        SingletonUI<UIOwnItem>.Instance.RefreshUI(_copy);
    }

    private void OnRefreshAllTaskData()
    {
        RefreshList(false);
    }
    #endregion

    #region Guide
    /// <summary>
    /// Returns the claim button at a displayed row in the open tab's sorted order, or null when the
    /// row is out of range.
    /// </summary>
    public Button GuideGetRewardBtn(int _index)
    {
        if (_index < 0 || _index >= cell_list.Count)
        {
            return null;
        }
        return cell_list[_index].button_get;
    }

    /// <summary>
    /// Goes through the same checks as a tap, so a guide step on a row that is not ready sends
    /// nothing.
    /// </summary>
    public void GuideGetReward(int _index)
    {
        ClickGetReward(_index);
    }
    #endregion
}
