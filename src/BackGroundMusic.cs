/*
 * Plays one looping background track and short sound effects through Unity AudioSource components,
 * with static mute switches for each. A caller first picks the track with SettingBgMusic (a clip)
 * or SettingBgMusicFromBundle (a bundle and asset name). Both find or create a GameObject named
 * background_bgm holding this component, and its Start then plays that choice a frame later.
 * Effects are played by static methods that keep one AudioSource per key in effectDic, where a key
 * is the target object's name plus an optional rotating suffix. Clips loaded from bundles, for
 * music and effects alike, are cached in BGMDic by asset name, so a later request skips the load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class BackGroundMusic : MonoBehaviour
{

    public AudioSource sourceSound;
    /// <summary>
    /// Set by both setting methods and again in Start; the playback coroutine calls the play
    /// methods through this field rather than through its own argument.
    /// </summary>
    public static BackGroundMusic instance;

    //多个静音开关
    public static bool _silenceBGsound = false;
    /// <summary>
    /// Static, so shared by every instance; writing these fields directly skips the volume updates
    /// that the properties below make.
    /// </summary>
    public static bool _silenceEffectSound = false;
    /// <summary>
    /// true selects the AudioClip path in playSetBgSound, false selects the bundle path.
    /// </summary>
    static bool isAudioClip = true;

    /// <summary>
    /// Unmuting calls SetVol(1f), so the track comes back at full volume, not the 0.3 the play
    /// methods use by default. SetVol does nothing before Start has set sourceSound or while no
    /// clip is assigned.
    /// </summary>
    public bool silenceBGsound
    {
        get
        {
            return _silenceBGsound;
        }
        set
        {
            _silenceBGsound = value;

            //改变音量接口
            SetVol(1f);
        }
    }

    /// <summary>
    /// Only sources already in effectDic are changed. Unmuting sets each one to 0.8, the effect
    /// default, whatever volume it had before; effects played later check the flag themselves.
    /// </summary>
    public static bool silenceEffectSound
    {
        get
        {
            return _silenceEffectSound;
        }
        set
        {
            _silenceEffectSound = value;

            //静音打开时：各个字典中音量全部变成0,静音关闭时：各个字典中音量变为0.8f;
            foreach (KeyValuePair<string, AudioSource> kv in effectDic)
            {
                if (kv.Key != null && kv.Value != null)
                {
                    if (_silenceEffectSound)
                    {
                        kv.Value.volume = 0f;
                    }
                    else
                    {
                        kv.Value.volume = 0.8f;
                    }

                }
            }
        }
    }

    //设置BGM音乐
    public string m_asset_audioName;
    public string m_bundle_audio;

    public AudioClip m_bgSound;//背景音乐
    /// <summary>
    /// The parameter is the clip itself. Nothing here plays it: playback comes from Start, which
    /// Unity calls once for a newly added component, so a second call on an existing object only
    /// changes the stored choice.
    /// </summary>
    public static void SettingBgMusic(AudioClip bgSoundPath)
    {
        GameObject target = GameObject.Find("background_bgm");
        if (target == null)
            target = new GameObject("background_bgm");
        instance = target.GetComponent<BackGroundMusic>();
        if (instance == null)
        {
            instance = target.AddComponent<BackGroundMusic>();
        }
        instance.m_bgSound = bgSoundPath;
        isAudioClip = true;
    }
    /// <summary>
    /// Same find-or-create step as SettingBgMusic. isAudioClip is static, so whichever of the two
    /// setting methods ran last decides which path Start takes.
    /// </summary>
    public static void SettingBgMusicFromBundle(string bundle_audio, string bgSoundName)
    {
        GameObject target = GameObject.Find("background_bgm");
        if (target == null)
            target = new GameObject("background_bgm");
        instance = target.GetComponent<BackGroundMusic>();
        if (instance == null)
        {
            instance = target.AddComponent<BackGroundMusic>();
        }
        instance.m_asset_audioName = bgSoundName;
        instance.m_bundle_audio = bundle_audio;
        isAudioClip = false;
    }

    /// <summary>
    /// The AudioSource already on the object is reused if there is one. instance is reassigned to
    /// this, so the coroutine reaches this component even when it was placed in a scene rather than
    /// added by a setting method.
    /// </summary>
    void Start()
    {
        gameObject.AddComponent<DontRemove>();
        sourceSound = GetComponent<AudioSource>();
        if (sourceSound == null)
        {
            sourceSound = gameObject.AddComponent<AudioSource>();
        }
        instance = this;
        StartCoroutine(playSetBgSound(instance));
    }

    IEnumerator playSetBgSound(BackGroundMusic snd)
    {
        // Yielding an object that is not a yield instruction makes Unity resume on the next frame,
        // so the stored fields are read one frame after Start.
        yield return snd;
        if (snd != null)
        {
            // If isAudioClip is true but no clip is set, control falls to the bundle path, which
            // uses whatever bundle and asset names are stored.
            if (isAudioClip && m_bgSound != null)
            {
                BackGroundMusic.instance.PlayBgSound(m_bgSound);
            }
            else
            {
                DebugTool.LogRed("SettingBgMusicFromBundle_Start");
                BackGroundMusic.instance.PlayBgSoundFromBundle(m_bundle_audio, m_asset_audioName);
            }
        }
    }

    //播放背景音乐
    public void PlayBgSound(AudioClip audio, bool loop = true, float vol = 0.3f)
    {
        // Stopping first lets the new clip replace the old one. Mute is applied as volume 0, so
        // the track keeps playing silently and becomes audible again when silenceBGsound is
        // cleared.
        if (sourceSound.clip != null) sourceSound.Stop();
        sourceSound.loop = loop;

        //判断是否静音
        if (silenceBGsound)
        {
            sourceSound.volume = 0;
        }
        else
        {
            sourceSound.volume = vol;
        }

        sourceSound.clip = audio;
        sourceSound.Play();
    }


    //调节音量
    public void SetVol(float vol = 0.3f)
    {
        // Returns quietly before Start has created sourceSound, and leaves the volume as it is
        // while no clip is assigned. When muted, the requested value is dropped, not stored.
        if (sourceSound == null)
            return;
        if (sourceSound.clip != null)
        {
            if (silenceBGsound)
            {
                sourceSound.volume = 0;
            }
            else
            {
                sourceSound.volume = vol;
            }
        }
    }

    //设置循环播放
    public void SetLoop(bool loop = true)
    {
        // Has no effect until a clip has been assigned.
        if (sourceSound.clip != null)
        {
            sourceSound.loop = loop;
        }
    }

    public void PlayBgSoundFromBundle(string bundle_name, string audioName, bool loop = true,
                                      float vol = 0.3f, System.Action loadedCallback = null)
    {
        // BGMDic is keyed by asset name alone, so a clip cached under this name, even one
        // preloaded as an effect, is reused and bundle_name is ignored. In this cached branch
        // loadedCallback is never called.
        if (BGMDic.ContainsKey(audioName))
        {
            AudioClip audio = BGMDic[audioName];
            if (sourceSound.clip != null) sourceSound.Stop();
            sourceSound.loop = loop;

            if (silenceBGsound)
            {
                sourceSound.volume = 0;
            }
            else
            {
                sourceSound.volume = vol;
            }

            sourceSound.clip = audio;
            sourceSound.Play();
        }
        else
        {
            // On a cache miss the clip is stored and played inside the loader's callback;
            // loadedCallback runs once before playback and is then cleared.
            UGUItools.LoadAssetByAssetBundle<AudioClip>(bundle_name, audioName, (audio) =>
            {
                if (loadedCallback != null)
                {
                    loadedCallback();
                    loadedCallback = null;
                }

                // Caching here sends the next request for the same name down the branch above.
                BGMDic[audioName] = audio;

                if (sourceSound.clip != null) sourceSound.Stop();
                sourceSound.loop = loop;

                if (silenceBGsound)
                {
                    sourceSound.volume = 0;
                }
                else
                {
                    sourceSound.volume = vol;
                }

                sourceSound.clip = audio;
                sourceSound.Play();
            });
        }

    }

    //暂停或恢复背景音乐
    public void PauseBgSound(bool pause)
    {
        if (sourceSound != null)
        {
            if (pause)
                sourceSound.Pause();
            else sourceSound.UnPause();
        }
    }

    //停止播放背景音乐
    public void StopBgSound()
    {
        if (sourceSound.clip != null) sourceSound.Stop();
    }

    #region 音效
    /// <summary>
    /// Maps each key to the AudioSource added for it; several keys can point to sources on the same
    /// object.
    /// </summary>
    static Dictionary<string, AudioSource> effectDic = new Dictionary<string, AudioSource>();
    /// <summary>
    /// Holds every clip loaded from a bundle, music and effects alike, keyed by asset name.
    /// </summary>
    static Dictionary<string, AudioClip> BGMDic = new Dictionary<string, AudioClip>();
    /// <summary>
    /// One counter shared by all three effect methods, so the suffix a call gets depends on earlier
    /// calls made by any of them.
    /// </summary>
    static int combineIndex = 0;

    //每次程序重启之后，需要把之前生成的音频文件删除掉
    public static void CleanEffectSoundDic()
    {
        //播放音效的源文件
        List<AudioClip> listClip = new List<AudioClip>(BGMDic.Values);
        // Clearing BGMDic drops the cache, so later requests load their clips again.
        for (int i = 0; i < listClip.Count; i++)
        {
            listClip[i] = null;
        }
        BGMDic.Clear();

        List<AudioSource> listAudioSources = new List<AudioSource>(effectDic.Values);
        for (int i = 0; i < listAudioSources.Count; i++)
        {
            // Destroy removes each AudioSource component from its object; the GameObjects
            // themselves remain.
            Destroy(listAudioSources[i]);
            listAudioSources[i] = null;
        }
        listAudioSources.Clear();
        listAudioSources = null;
        effectDic.Clear();
    }

    //预加载音效，放入字典，然后调用的时候直接播放
    public static void PreLoadEffectSoundFromBundle(string bundle_name, string audioName, System.Action loadedCallback = null)
    {
        // Only fills the shared cache so that a later play under the same asset name starts at
        // once; nothing is played and no AudioSource is created.
        UGUItools.LoadAssetByAssetBundle<AudioClip>(bundle_name, audioName, (audio) =>
        {
            if (loadedCallback != null)
            {
                loadedCallback();
                loadedCallback = null;
            }
            BGMDic[audioName] = audio;
        });
    }

    //播放音效接口
    public static void PlayEffectSoundFromBundle(GameObject obj, string bundle_name, string audioName, float vol = 0.8f, System.Action loadedCallback = null, bool CombinePlay = true)
    {
        // With CombinePlay, an object named Coin gets keys Coin0 to Coin4 in turn: the counter is
        // used, then incremented, and reset once it passes 4, so up to five sources on the object
        // can overlap. Without CombinePlay the single key Coin is reused, and each play stops the
        // previous one.
        string key = obj.name;
        if (CombinePlay)
        {
            if (combineIndex > 4)
                combineIndex = 0;
            key = key + combineIndex;
            combineIndex++;
        }

        try
        {
            // A source destroyed with its object is replaced.
            if (!effectDic.ContainsKey(key) || effectDic[key] == null)
            {
                AudioSource audiosource = obj.AddComponent<AudioSource>();
                effectDic[key] = audiosource;
            }
            else
            {
                // A reused source is stopped, which cuts off any sound still playing on it before
                // the new one starts.
                effectDic[key].Stop();
            }

            //检查当前是否开启静音
            if (silenceEffectSound)
            {
                // Mute is applied as a zero one-shot volume, so the sound still plays, silently.
                vol = 0f;
            }
            if (effectDic.ContainsKey(key))
            {
                AudioSource snd = effectDic[key];
                if (BGMDic.ContainsKey(audioName))
                {
                    AudioClip audio = BGMDic[audioName];
                    if (snd != null && audio != null)
                    {
                        snd.PlayOneShot(audio, vol);
                        DebugTool.LogCyan("播放音效：" + audio);
                    }
                }
                else
                {
                    // On a cache miss, snd and vol are captured, and the clip plays when the
                    // loader's callback runs; loadedCallback fires once before that.
                    UGUItools.LoadAssetByAssetBundle<AudioClip>(bundle_name, audioName, (audio) =>
                    {
                        if (loadedCallback != null)
                        {
                            loadedCallback();
                            loadedCallback = null;
                        }
                        BGMDic[audioName] = audio;
                        if (snd != null && audio != null)
                        {
                            snd.PlayOneShot(audio, vol);
                            DebugTool.LogCyan("播放音效：" + audio);
                        }
                    });
                }
            }
            else
            {
                DebugTool.LogError("请求播放音效的GameObject" + obj + "不在AudioSource的Dic字典中,文件为:" + audioName + "AssetName为:" + bundle_name);
            }
        }
        catch (System.Exception ex)
        {
            // Exceptions from the lookup, the loading call or playback are logged by message and
            // not rethrown.
            DebugTool.LogError(ex.Message);
        }

    }
    //播放音效接口2
    public static void PlayEffectSound(GameObject obj, AudioClip audioClip, float vol = 0.8f, bool CombinePlay = true)
    {
        // Same key rotation and source reuse as PlayEffectSoundFromBundle, but the clip is passed
        // in directly. A null clip still creates or stops the source and then plays nothing.
        string key = obj.name;
        if (CombinePlay)
        {
            if (combineIndex > 4)
                combineIndex = 0;
            key = key + combineIndex;
            combineIndex++;
        }
        // Source creation and Stop run before the try block, so an exception thrown there reaches
        // the caller.
        if (!effectDic.ContainsKey(key) || effectDic[key] == null)
        {
            AudioSource audiosource = obj.AddComponent<AudioSource>();
            effectDic[key] = audiosource;
        }
        else
        {
            effectDic[key].Stop();
        }

        try
        {
            if (effectDic.ContainsKey(key))
            {
                AudioSource snd = effectDic[key];

                if (snd != null && audioClip != null)
                {
                    //检查当前是否开启静音
                    if (silenceEffectSound)
                    {
                        vol = 0f;
                    }
                    snd.PlayOneShot(audioClip, vol);
                    DebugTool.LogCyan("播放音效：" + audioClip);
                }
            }
            else
            {
                DebugTool.LogError("请求播放音效的GameObject" + obj + "不在AudioSource的Dic字典中,文件为:" + audioClip);
            }
        }
        catch (System.Exception ex)
        {
            DebugTool.LogError(ex.Message);
        }
    }

    //播放音效接口3
    public static void PlayEffectSound(GameObject obj, string audioClipPath, float vol = 0.8f, bool CombinePlay = true)
    {
        string key = obj.name;
        if (CombinePlay)
        {
            // Rotates through only two suffixes, 0 and 1. Because combineIndex is shared, a value
            // of 2 or more left by the other methods is reset to 0 here.
            if (combineIndex > 1)
                combineIndex = 0;
            key = key + combineIndex;
            combineIndex++;
        }
        if (!effectDic.ContainsKey(key) || effectDic[key] == null)
        {
            AudioSource audiosource = obj.AddComponent<AudioSource>();
            effectDic[key] = audiosource;
        }
        else
        {
            effectDic[key].Stop();

        }
        try
        {
            // The clip is loaded by path on every call and is not cached in BGMDic.
            AudioClip clip =UGUItools.loadAssets<AudioClip>(audioClipPath);
            AudioSource snd = effectDic[key];
            if (snd != null && clip!= null)
            {
                //检查当前是否开启静音
                if (silenceEffectSound)
                {
                    vol = 0f;
                }

                snd.PlayOneShot(clip, vol);
            }
        }
        catch (System.Exception ex)
        {
            DebugTool.LogError(ex.Message);
        }
    }

    //暂停音效
    public static void PauseEffectSound(GameObject obj, bool pause)
    {
        // effectKeysOf returns only keys whose source is still alive, so each lookup here finds a
        // live AudioSource.
        foreach (string key in effectKeysOf(obj))
        {
            if (pause)
            {
                effectDic[key].Pause();
            }
            else
            {
                effectDic[key].UnPause();
            }
        }
    }

    //暂停所有音效
    public static void PauseEffectAllSound(bool pause)
    {
        foreach (KeyValuePair<string, AudioSource> kv in effectDic)
        {
            if (kv.Key != null && kv.Value != null)
            {
                if (pause)
                {
                    kv.Value.Pause();
                }
                else
                {
                    kv.Value.UnPause();
                }
            }
        }
    }

    //销毁音效
    public static void DisPoseEffectSound(GameObject obj)
    {
        // The loop walks a list copy, which lets entries be removed from effectDic inside it;
        // removing entries while enumerating the dictionary itself would throw.
        foreach (string key in effectKeysOf(obj))
        {
            AudioSource snd = effectDic[key];
            snd.Stop();
            Destroy(snd);
            effectDic.Remove(key);
        }
    }

    //调节音量
    public void SetEffectSoundVol(GameObject obj, float vol = 0.8f)
    {
        // An instance method, unlike the other effect methods, though it only touches static
        // state. Muted sources are set to 0, and the given vol is discarded.
        foreach (string key in effectKeysOf(obj))
        {
            AudioSource snd = effectDic[key];
            //静音状态下强制音量为0
            if (silenceEffectSound)
            {
                snd.volume = 0;
                continue;
            }
            snd.volume = vol;
        }
    }

    /// <summary>
    /// The keys of obj's effect sources: its name, with or without the CombinePlay suffix.
    /// </summary>
    static List<string> effectKeysOf(GameObject obj)
    {
        // Scans every entry and matches by the source's GameObject rather than by key text, so
        // keys are found whatever suffix they carry; entries whose source was destroyed are
        // skipped.
        List<string> keys = new List<string>();
        foreach (KeyValuePair<string, AudioSource> kv in effectDic)
        {
            if (kv.Value != null && kv.Value.gameObject == obj)
            {
                keys.Add(kv.Key);
            }
        }
        return keys;
    }
    #endregion
}
