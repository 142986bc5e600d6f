using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One task or achievement of the task window: its name, text, progress, first reward, and the button
/// that claims it once it can be received (a done one shows its mark instead).
/// </summary>
public class Lib_Task : MonoBehaviour
{
    public Text text_name;
    public Text text_des;
    public Text text_progress;
    public Lib_Item lib_item;
    public Button button_get;
    public GameObject obj_finish;

    public void Refresh(string _name, string _des, int _finish_count, TaskCondition _condition, List<RewardData> _reward_list, TaskData.Enum_TaskState _state)
    {
        text_name.text = _name;
        text_des.text = _des;
        int _need = _condition != null ? _condition.ConditionNum : 0;
        text_progress.text = string.Format("{0}/{1}", Mathf.Min(_finish_count, _need), _need);
        if (_reward_list != null && _reward_list.Count > 0)
        {
            lib_item.Init(_reward_list[0]);
        }
        else
        {
            lib_item.Init();
        }
        button_get.gameObject.SetActive(_state == TaskData.Enum_TaskState.canReceive);
        obj_finish.SetActive(_state == TaskData.Enum_TaskState.finish);
    }
}
