/*
 * Plays the opening sequence described by the rows of CSVOpenning.data_list. At start, Init sends
 * each row to a coroutine on the mono according to its type: 1 spawns an animation prefab, 2 shows
 * a line of text, and 3 leaves the opening. Any other type is ignored. All coroutines start
 * together, so each row's delay_time counts from the moment the UI starts, not from the previous
 * row. The spawned animation is kept in _ani so the next prefab or the exit can hide it. Leaving
 * goes to the world state during a story review; otherwise it saves and enters the plot level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LorbeVik;

public class UIOpenning : SingletonUI<UIOpenning>
{
    public UIOpenning()
    {
        assetName = "UI_Openning";
        type = EUIType.None;
        IsMain = true;
        IsNeedMask = true;
    }

    private UIOpenningMono mono;
    private GameObject _ani = null;

    /// <summary>
    /// Handed to each text line's SliderViewUIText as perSc_speed when a type 2 row is shown.
    /// </summary>
    private float word_speed = 20;
    public UIOpenningMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = this.GetUIMono<UIOpenningMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIOpenningMono>();
        if (mono == null)
        {
            return;
        }
        Init();
        EventRegister(true);
    }

    protected override void DoUpdate(int _delta_time)
    {

    }

    protected override void DoLateUpdate()
    {

    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    void EventRegister(bool _register)
    {
        if (_register)
        {
        }
        else
        {
        }
    }

    void Init()
    {
        // The talk text stays hidden until the first type 2 row's delay has passed.
        mono.text_talk_info.gameObject.SetActive(false);
		foreach(CSVOpenning _data in CSVOpenning.data_list.Values)
		{
            switch (_data.type)
            {
                case 1:
					mono.StartCoroutine(LoadPrefab(_data));
					break;
				case 2:
					mono.StartCoroutine(RefreshUI(_data));
					break;
                case 3:
                    mono.StartCoroutine(NestScene(_data));
                    break;
            }
        }
		
        
        
    }

	IEnumerator RefreshUI(CSVOpenning _data)
	{
		// delay_time is in milliseconds, so 1500 gives a wait of 1.5 seconds.
		float _time = (float)_data.delay_time / 1000;
		yield return new WaitForSeconds(_time);
		if (!mono.text_talk_info.gameObject.activeSelf)
		{
			mono.text_talk_info.gameObject.SetActive(true);
		}
		mono.text_talk_info.text = _data.text;
		mono.text_talk_info.GetComponent<SliderViewUIText>().perSc_speed = word_speed;
		mono.text_temp.text = _data.text;
		// Fades the text in again for each new line, so every line change is animated.
		UIUtility.TweenScrollItem(EUIAppearType.FadeIn, mono.text_talk_info.rectTransform, 0, 1, 0, 1f, 2f, 0.05f);
	}

	IEnumerator LoadPrefab(CSVOpenning _data)
    {
		// With no delay the prefab loads in the same frame StartCoroutine is called, without
		// yielding a frame first.
		if (_data.delay_time == 0)
		{
			if (_ani != null)
			{
				// Only the most recent animation stays visible; the one before it is hidden but
				// not destroyed.
				_ani.SetActive(false);
			}
			_ani = LoadAnimation(_data.prefab_id);
		}
		else
		{
			float _time = (float)_data.delay_time / 1000;
			yield return new WaitForSeconds(_time);
			if (_ani != null)
			{
				_ani.SetActive(false);
			}
			_ani = LoadAnimation(_data.prefab_id);
		}
    }

    IEnumerator NestScene(CSVOpenning _data)
    {
        float _time = (float)_data.delay_time / 1000;
        yield return new WaitForSeconds(_time);
        _ani.SetActive(false);
        Camera _camera = Global.MainCamera;
        _camera.gameObject.SetActive(true);

        if (DataCenter.Instance.StoryReview)
        {
            StateTransform.Instance.TransformState(StateManager.StateDefine.STATE_WORLD);
        }
        else
        {
            DataCenter.Instance.IsSaveData = true;
            SaveManager.Instance.Save();
            LevelDataManager.Instance.EnterPlotLevel();
        }
    }

    private GameObject LoadAnimation(int i)
    {
        GameObject _game_object = ResourceManager.Instance.LoadAssetAndInstantiate(i);
        // Pushes the instantiated animation to z = 100 in local space.
        _game_object.transform.localPosition = new Vector3(0, 0, 100);
        return _game_object;
    }    

    /// <summary>
    /// Does the same exit as the type 3 row, but runs at once and skips the hide when no animation
    /// was spawned.
    /// </summary>
    public void NestScene()
    {
        if (_ani != null)
        {
            _ani.SetActive(false);
        }
		Camera _camera = Global.MainCamera;
		_camera.gameObject.SetActive(true);

        if (DataCenter.Instance.StoryReview)
        {
			StateTransform.Instance.TransformState(StateManager.StateDefine.STATE_WORLD);
        }
        else
        {
            DataCenter.Instance.IsSaveData = true;
            SaveManager.Instance.Save();
            LevelDataManager.Instance.EnterPlotLevel();
        }
    }
}
