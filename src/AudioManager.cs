/*
 * Plays the game's background music and sound effects from one object, to which Init adds an
 * AudioListener and two AudioSources. Music goes from PlayMusic to CrossPlayClip, which swaps the
 * clip on bg_source behind one-second volume tweens from TweenManager. Sound effects are loaded by
 * id, queued by PlaySound and played as one-shots on se_source from Update, at most one per frame.
 * Looping effects sit on AudioSources added to other objects and are kept in se_source_list, so
 * the sound toggle can switch them all together. The two on/off flags are saved to and loaded from
 * a "SettingData" JSON object.
 */
using UnityEngine;
using System;
using LorbeVik;
using System.Collections.Generic;

/// <summary>
/// 音效管理器(音乐、音效、播音)
/// </summary>
public class AudioManager : SingletonMono<AudioManager>, Local.IPersistentData
{
    //listener
    private AudioListener audio_listener;

    //music
    private AudioSource bg_source;
    /// <summary>
    /// Music on/off flag; it is saved by Save_Data, and CrossPlayClip starts a clip from silence
    /// only while it is true.
    /// </summary>
    private bool is_play_bg;
    public bool IsPlayBG
    {
        get { return is_play_bg; }
        set { is_play_bg = value; }
    }

    //sound
    private AudioSource se_source;
    /// <summary>
    /// Starts false, so PlaySound drops every request until ToggleSound, Load_Data or
    /// InitLogin_Data turns it on.
    /// </summary>
    private bool is_play_se;
    /// <summary>
    /// Looping effect sources made by AddLoopSource; their enabled state follows the sound flag.
    /// </summary>
    private List<AudioSource> se_source_list = new List<AudioSource>();
    /// <summary>
    /// Pending one-shots; PlaySound never lets the same clip sit in it twice.
    /// </summary>
    private Queue<SoundRequest> se_list = new Queue<SoundRequest>();

    /// <summary>
    /// 是否播放音效
    /// </summary>
    public bool IsPlaySE
    {
        get { return is_play_se; }
        set { is_play_se = value; }

    }

    /// <summary>
    /// 添加监听者
    /// </summary>
    public void Init()
    {
        // Each source is created only when missing, so calling Init again adds nothing. StopMusic,
        // PauseMusic, PlayMusic and PlaySound's playback use these sources without a null check,
        // so Init must run first.
        if (audio_listener == null)
        {
            audio_listener = base.gameObject.AddComponent<AudioListener>();
        }

        if (bg_source == null)
        {
            bg_source = base.gameObject.AddComponent<AudioSource>();
            bg_source.volume = 1.0f;
            bg_source.loop = true;

        }

        if (se_source == null)
        {
            se_source = this.gameObject.AddComponent<AudioSource>();
        }
    }

    public void Update()
    {
        // One request per frame: three sounds queued in one frame start on three frames in a row.
        if (se_list.Count > 0)
        {
            SoundRequest _req = se_list.Dequeue();
            se_source.PlayOneShot(_req.Clip, _req.Volume);
        }

        // Walks backwards so RemoveAt does not shift entries still to be checked; a destroyed
        // AudioSource compares equal to null in Unity.
        for (int i = se_source_list.Count - 1; i >= 0; i--)
        {
            if (se_source_list[i] == null)
            {
                se_source_list.RemoveAt(i);
            }
        }
    }

    public void StopMusic()
    {
        bg_source.Stop();
        // With the clip cleared, the next PlayMusic cannot match it and always goes through
        // CrossPlayClip.
        bg_source.clip = null;
    }

    public void PauseMusic()
    {
        bg_source.Pause();
    }

    public void PlayMusic()
    {
        bg_source.Play();
    }

    public void ToggleMusic()
    {
        ToggleMusic(!IsPlayBG);
    }

    /// <summary>
    /// 改变音乐的开启状态
    /// </summary>
    /// <param name="_value"></param>
    public void ToggleMusic(bool _value)
    {
        // Before Init there is no source, so the flag stays unchanged.
        if (bg_source == null) return;
        bg_source.enabled = _value;
        is_play_bg = _value;
        CheckPlayMusic();
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="_clip"></param>
    public void PlayMusic(EAudioClip _clip)
    {
        PlayMusic((int)_clip);

    }

    private void PlayMusic(int _sound_id)
    {

        AudioClip _c = Singleton<ResourceManager>.Instance.LoadAudio(_sound_id);
        if (_c == null)
        {
            Debug.LogError("音乐未找到 _sound_id:" + _sound_id);
            return;
        }
        PlayMusic(_c);
    }

    private void PlayMusic(AudioClip _clip)
    {
        // Asking again for the clip that is already playing does nothing. The same clip while
        // stopped is started again by the crossfade.
        if (bg_source.clip == _clip
            && bg_source.isPlaying)
        {
            return;
        }
        CrossPlayClip(bg_source, _clip);
    }

    /// <summary>
    /// 交叉播放clip
    /// </summary>
    /// <param name="_audio"></param>
    /// <param name="_clip"></param>
    private void CrossPlayClip(AudioSource _audio, AudioClip _clip)
    {
        // Fades come back to the full volume Init sets, not to a level a fade still running has left.
        float _volume = 1.0f;
        // A playing source fades out and then in; a silent one gets the new clip at once and only
        // fades in.
        if (_audio.isPlaying)
        {
            // Fades the current clip out over 1 s from where it is, swaps in the new clip, then fades
            // back up to full volume.
            this.ChangeAudioSoundVolume(_audio, 1.0f, _audio.volume, 0f, new Action(delegate()
            {
                //过渡
                _audio.clip = _clip;
                _audio.Play();
                this.ChangeAudioSoundVolume(_audio, 1.0f, 0f, _volume);

            }));

        }
        else
        {

            _audio.clip = _clip;
            // The clip is set and the fade runs even with music off, so the clip is ready but
            // silent.
            if (IsPlayBG)
            {
                _audio.Play();
            }
            this.ChangeAudioSoundVolume(_audio, 1.0f, 0f, _volume);
        }

    }

    /// <summary>
    /// 声音渐入渐出
    /// </summary>
    /// <param name="_audio"></param>
    /// <param name="_start"></param>
    /// <param name="_end"></param>
    private void ChangeAudioSoundVolume(AudioSource _audio, float _time, float _start, float _end, Action _over_action = null)
    {
        ValueTweener _tweener = Singleton<TweenManager>.Instance.CreateValueTweener(_audio.transform, _start, _end, _time, (float x) =>
        {
            _audio.volume = x;
        });
        // With no tweener, the volume is not changed and _over_action never runs, so in a
        // crossfade the new clip is never set.
        if (_tweener == null) return;
        _tweener.SetTweenerPlayMode(EN_TweenerPlayMode.Once);
        _tweener.SetOverCallBack(_over_action);
        _tweener.Open();
    }

    /// <summary>
    /// 检查播放音乐
    /// </summary>
    public void CheckPlayMusic()
    {
    }

    public void PauseSound(bool _value)
    {
        // Passing false also throws away queued one-shots. Only looping sources are switched;
        // se_source and is_play_se stay as they are.
        if (!_value)
        {
            se_list.Clear();
        }
        for (int i = 0; i < se_source_list.Count; i++)
        {
            se_source_list[i].enabled = _value;
        }
    }

    //for pc stop
    public void StopSound()
    {
        // Cuts off one-shots already playing, empties the queue and disables the loops, but
        // is_play_se stays on, so later PlaySound calls still queue.
        se_source.Stop();
        PauseSound(false);
    }

    public void ToggleSound()
    {
        ToggleSound(!IsPlaySE);
    }

    /// <summary>
    /// 改变声效开启状态
    /// </summary>
    /// <param name="_value"></param>
    public void ToggleSound(bool _value)
    {
        if (se_source == null) return;
        se_source.enabled = _value;
        is_play_se = _value;
        // Turning sound off drops queued one-shots so they do not burst out when it comes back on.
        if (!_value)
        {
            se_list.Clear();
        }
        for (int i = 0; i < se_source_list.Count; i++)
        {
            se_source_list[i].enabled = _value;
        }
    }

    /// <summary>
    /// 播放声效
    /// </summary>
    /// <param name="_clip"></param>
    public void PlaySound(EAudioClip _clip, float _volume = 1f)
    {
        PlaySound((int)_clip, _volume);
    }

    public void PlaySound(int _sound_id, float _volume = 1f)
    {
        // Requests are dropped while sound is off and for ids of zero or less.
        if (!is_play_se) return;
        if (_sound_id <= 0) return;
        AudioClip _c = Singleton<ResourceManager>.Instance.LoadAudio(_sound_id);
        if (_c == null)
        {
            Debug.LogError("声音未找到 _clip:" + _sound_id);
            return;
        }
        // A clip already waiting in the queue is not queued again, so two requests for one clip in
        // the same frame give one sound.
        foreach (var item in se_list)
        {
            if (item.Clip == _c)
            {
                return;
            }

        }

        // The position is kept in the request, but Update plays only the clip and volume.
        SoundRequest _req = new SoundRequest(_c, _volume, Vector3.zero);
        se_list.Enqueue(_req);

    }

    /// <summary>
    /// 添加声效播放器
    /// </summary>
    /// <param name="_obj">要添加的对象</param>
    /// <param name="_clip">播放的音频枚举</param>
    /// <param name="_volume">音效</param>
    public AudioSource AddLoopSource(GameObject _obj, EAudioClip _clip, float _volume = 1.0f)
    {
        return AddLoopSource(_obj, (int)_clip, _volume);
    }

    /// <summary>
    /// 添加声效播放器
    /// </summary>
    /// <param name="_obj">要添加的对象</param>
    /// <param name="_soundID">播放的音频枚举</param>
    /// <param name="_volume">音效</param>
    public AudioSource AddLoopSource(GameObject _obj, int _soundID, float _volume = 1.0f)
    {
        // Returns null for ids of zero or less, before any component is added.
        if (_soundID <= 0) return null;
        AudioSource _source = Utility.AddComponent<AudioSource>(_obj);
        AudioClip _clip = Singleton<ResourceManager>.Instance.LoadAudio(_soundID);
        _source.loop = true;
        _source.clip = _clip;
        _source.volume = _volume;
        // A loop added while sound is off stays disabled until ToggleSound(true) or
        // PauseSound(true).
        _source.enabled = IsPlaySE;
        _source.Play();
        // The Contains check keeps the list free of duplicates.
        if (!se_source_list.Contains(_source))
        {
            se_source_list.Add(_source);
        }

        return _source;
    }

    /// <summary>
    /// 去除声效播放器
    /// </summary>
    /// <param name="_source">声效播放器</param>
    public void RemoveLoopSource(AudioSource _source)
    {
        if (se_source_list.Contains(_source))
        {
            se_source_list.Remove(_source);
        }
        // The component is disabled, not destroyed; it stays on its object.
        _source.enabled = false;
    }

    public void Save_Data(LitJson.JsonData writer)
    {
        try
        {
            // Replaces any earlier "SettingData" object with a fresh one holding the two flags.
            writer["SettingData"] = new LitJson.JsonData();
            LitJson.JsonData setData = writer["SettingData"];
            setData["isPlayBG"] = IsPlayBG;
            setData["isPlaySE"] = IsPlaySE;
        }
        catch
        {
            // Any failure while writing comes out as this general exception; the first error is
            // not passed on.
            throw new Exception("Save Setting Error");
        }
    }

    public void Load_Data(LitJson.JsonData reader)
    {
        LitJson.JsonData setData = reader.FixJsonData("SettingData");
        // Each flag is read with true given alongside its key, and is applied through the Toggle
        // methods so the sources' enabled state matches it.
        ToggleMusic(setData.FixJsonDataToBool("isPlayBG", true));
        ToggleSound(setData.FixJsonDataToBool("isPlaySE", true));
    }

    public void InitLogin_Data()
    {
        // InitLogin_Data turns music and sound on.
        ToggleMusic(true);
        ToggleSound(true);
    }
}

/// <summary>
/// Holds a loaded clip with its volume and position until Update plays it.
/// </summary>
public class SoundRequest
{
    private AudioClip clip;
    private float volume;
    private Vector3 position;

    public SoundRequest(AudioClip _clip, float _volume, Vector3 _position)
    {
        clip = _clip;
        volume = _volume;
        position = _position;

        // A null clip is logged, but the request is still built.
        if (clip == null)
        {
            Debug.LogError("ERROR 音频Clip为空 ");
        }
    }

    public AudioClip Clip
    {
        get { return clip; }
    }

    public float Volume
    {
        get { return volume; }
    }

    public Vector3 Position
    {
        get { return position; }
    }
}
