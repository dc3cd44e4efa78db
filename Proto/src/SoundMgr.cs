/*
 * Plays background music on one looping AudioSource, fading between tracks. Each sound effect
 * plays on its own AudioSource added to a shared MainAudio object. Clips are loaded through ResMgr
 * from the "sound" bundle and kept in soundClipDic for reuse. Each effect play gets an increasing
 * ID and an entry in playingDic; FixedUpdate removes finished non-looping entries after calling
 * their finish callback. Start creates MainAudio, preloads the resident sounds, and reports
 * initialization finished only after all of their loads have answered; effects requested before
 * MainAudio exists are dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SoundMgr : MgrSingleton<SoundMgr>
{
    /// <summary>
    /// One effect play: its AudioSource, whether it is resident, and the callbacks that receive its
    /// play ID.
    /// </summary>
    private class SoundInfo
    {
        public ESound Sound;
        public uint PlayID;
        public AudioSource Source;
        public bool IsResident;
        public Action<uint> OnStart;
        public Action<uint> OnFinish;
    }

    private GameObject MainAudio;

    private AudioSource BGMSource;

    private Dictionary<ESound, AudioClip> soundClipDic = new Dictionary<ESound, AudioClip>();

    /// <summary>
    /// Keyed by play ID. Entries are removed when playback ends or by the clean methods.
    /// </summary>
    private Dictionary<uint, SoundInfo> playingDic = new Dictionary<uint, SoundInfo>();

    /// <summary>
    /// Reused each FixedUpdate to collect finished IDs, because playingDic cannot be changed while
    /// it is being enumerated.
    /// </summary>
    private List<uint> clearList = new List<uint>();

    /// <summary>
    /// Incremented before each play, so the first ID is 1.
    /// </summary>
    private uint currentID = 0;

    /// <summary>
    /// Key of the BGM last requested, as built by PlayBGM; 0 means none has been requested.
    /// </summary>
    private int currentBGMKey = 0;

    private Coroutine bgmFadeCoroutine = null;

    private float bgmVolume = 1.0f;
    private float effectVolume = 1.0f;

    /// <summary>
    /// Volume change per second during fades. At a 0.02 s fixed step each step moves 0.04, so a
    /// fade from 1 to 0 takes 25 steps, or half a second.
    /// </summary>
    private const float FadeSpeed = 2.0f;

    /// <summary>
    /// These are preloaded in Start. CleanSound leaves their entries in place. They are removed
    /// when they finish playing or by CleanAllEffects.
    /// </summary>
    private static readonly ESound[] ResidentSounds = new ESound[]
    {
        ESound.Btn_Click, // 按钮点击
        ESound.Btn_Cant_Click,
        ESound.Tips_Open,
    };

    private void Awake()
    {
        // Saved volumes, defaulting to 1, are read before Start builds the sources that use them.
        bgmVolume = LocalSetting.GetGlobalFloat("BGM_VOLUME", 1.0f);
        effectVolume = LocalSetting.GetGlobalFloat("EFFECT_VOLUME", 1.0f);
    }

    private IEnumerator Start()
    {
        MainAudio = new GameObject("MainAudio");
        // Parented to GameFrame, so the audio object is destroyed along with it.
        MainAudio.transform.SetParent(GameFrame.Instance.transform);

        BGMSource = MainAudio.AddComponent<AudioSource>();
        BGMSource.playOnAwake = false;
        BGMSource.loop = true;
        BGMSource.volume = bgmVolume;

        int residentLoadCount = 0;
        int residentTotalCount = ResidentSounds.Length;
        for (int i = 0; i < ResidentSounds.Length; i++)
        {
            ESound sound = ResidentSounds[i];
            string soundPath = ConfigMgr.Instance.GetSoundPathByID((int)sound);
            if (string.IsNullOrEmpty(soundPath))
            {
                // An empty path still counts as answered; otherwise the wait below would never
                // end.
                residentLoadCount++;
                Log.Error("常驻音效[{0}]配置路径为空", sound);
                continue;
            }

            // The callback may run on a later frame, and the counter it increments is the one the
            // wait below observes.
            ResMgr.Instance.LoadAssetAsync<AudioClip>("sound", "Assets/" + soundPath, (clip) =>
            {
                if (clip != null)
                {
                    soundClipDic[sound] = clip;
                }
                else
                {
                    Log.Error("预加载常驻音效[{0}]失败", sound);
                }

                residentLoadCount++;
            });
        }

        // Waits until every resident sound has either loaded or failed.
        yield return new WaitUntil(() => residentLoadCount >= residentTotalCount);

        Log.Info("SoundMgr常驻音效预加载完成，共{0}个", residentTotalCount);

        GameFrame.Instance.MgrInitFinished();
        FinishInit();
    }

    private void FixedUpdate()
    {
        clearList.Clear();
        //遍历当前正在播放的音效
        foreach (var item in playingDic)
        {
            // Looping sources never qualify here, so they stay until they are cleaned explicitly.
            if (!item.Value.Source.loop && !item.Value.Source.isPlaying)
            {
                clearList.Add(item.Key);
            }
        }

        for (int i = 0; i < clearList.Count; i++)
        {
            uint id = clearList[i];
            if (!playingDic.TryGetValue(id, out SoundInfo info)) continue;
            info.OnFinish?.Invoke(id);
            // Resident entries are removed here directly because CleanSound ignores them; their
            // clip stays in soundClipDic.
            if (info.IsResident)
            {
                if (info.Source != null) Destroy(info.Source);
                playingDic.Remove(id);
            }
            else
            {
                CleanSound(id);
            }
        }
    }

    private void OnDestroy()
    {
        if (bgmFadeCoroutine != null)
        {
            StopCoroutine(bgmFadeCoroutine);
            bgmFadeCoroutine = null;
        }

        foreach (var item in playingDic)
        {
            if (item.Value.Source != null)
            {
                item.Value.Source.Stop();
                Destroy(item.Value.Source);
            }
        }

        playingDic.Clear();

        if (MainAudio != null)
        {
            Destroy(MainAudio);
        }

        soundClipDic.Clear();
    }

    /// <summary>
    /// 播放背景音乐（带淡入淡出）
    /// </summary>
    public void PlayBGM(ESound sound, int sceneID = 0)
    {
        int key = 0;
        // Login and Hall music use the enum value as key. Other music adds a scene variant: for
        // example, a value of 5 with sceneID 3 gives key 5003.
        if (sound == ESound.BGM_Login || sound == ESound.BGM_Hall)
        {
            key = (int)sound;
        }
        else
        {
            key = (int)sound * 1000 + sceneID;
        }

        // Requesting the music that is already current does nothing, even while its clip is still
        // loading.
        if (currentBGMKey == key) return;

        ESound soundEnum = (ESound)key;
        currentBGMKey = key;
        // Variants are cached under the cast key, which need not be a named ESound member.
        if (soundClipDic.ContainsKey((ESound)soundEnum))
        {
            // 音频已加载，开始淡入切换
            StartBGMCrossfade(soundClipDic[(ESound)soundEnum]);
        }
        else
        {
            // The variant path is the configured path with "_0." replaced by "_<sceneID>.", so
            // name_0.ext becomes name_3.ext for sceneID 3.
            ResMgr.Instance.LoadAssetAsync<AudioClip>("sound", "Assets/" + ConfigMgr.Instance.GetSoundPathByID((int)sound).Replace("_0.", $"_{sceneID}."), (clip) =>
            {
                if (clip == null)
                {
                    Log.Error("Load BGM [{0}_{1}] Failed", sound, sceneID);
                    return;
                }

                soundClipDic[(ESound)soundEnum] = clip;
                // The clip is cached even if another BGM was requested meanwhile, but it is only
                // played if this one is still current.
                if (currentBGMKey != key) return;
                // 开始淡入切换
                StartBGMCrossfade(clip);
            });
        }
    }

    /// <summary>
    /// 背景音乐淡入淡出：淡出 -> 淡入
    /// </summary>
    private void StartBGMCrossfade(AudioClip clip)
    {
        // A fade already running is stopped, and the new one starts from the current volume, so
        // the level does not jump.
        if (bgmFadeCoroutine != null)
        {
            StopCoroutine(bgmFadeCoroutine);
        }

        bgmFadeCoroutine = StartCoroutine(BGMCrossfadeRun(clip));
    }

    private IEnumerator BGMCrossfadeRun(AudioClip clip)
    {
        var wait = new WaitForFixedUpdate();

        // 淡出当前BGM
        if (BGMSource.clip != null && BGMSource.isPlaying)
        {
            // Fade-out only runs for music that is playing. The first track therefore starts at
            // bgmVolume, which Start already set, with no fade-in.
            while (BGMSource.volume > 0.0001f)
            {
                BGMSource.volume -= FadeSpeed * Time.fixedDeltaTime;

                if (BGMSource.volume < 0f)
                {
                    BGMSource.volume = 0f;
                    break;
                }

                yield return wait;
            }
        }

        // 切换音乐
        BGMSource.clip = clip;
        BGMSource.Play();

        // 淡入新BGM
        while (BGMSource.volume < bgmVolume - 0.0001f)
        {
            BGMSource.volume += FadeSpeed * Time.fixedDeltaTime;

            if (BGMSource.volume > bgmVolume)
            {
                BGMSource.volume = bgmVolume;
                break;
            }

            yield return wait;
        }

        bgmFadeCoroutine = null;
    }

    public void PlayBtnSound(ESound sound, Action<uint> startCallback = null, Action<uint> finishCallback = null)
    {
        PlayEffect(sound, false, startCallback, finishCallback);
    }

    public void PlayMonsterSound(ESound sound)
    {
        PlayEffect(sound, false, null, null);
    }

    /// <summary>
    /// Both callers here pass isLoop false, so FixedUpdate removes every effect once it stops.
    /// </summary>
    private void PlayEffect(ESound sound, bool isLoop, Action<uint> startCallback, Action<uint> finishCallback)
    {
        bool isResident = IsResidentSound(sound);

        if (soundClipDic.ContainsKey(sound))
        {
            CreateAndPlayEffect(sound, soundClipDic[sound], isLoop, isResident, startCallback, finishCallback);
        }
        else
        {
            string path = GetSoundPath(sound);
            if (string.IsNullOrEmpty(path))
            {
                Log.Error("音效[{0}]路径为空", sound.ToString());
                return;
            }

            ResMgr.Instance.LoadAssetAsync<AudioClip>("sound", path, (clip) =>
            {
                if (clip == null)
                {
                    Log.Error("Load Sound [{0}] Failed", sound);
                    return;
                }

                soundClipDic[sound] = clip;
                CreateAndPlayEffect(sound, clip, isLoop, isResident, startCallback, finishCallback);
            });
        }
    }

    private void CreateAndPlayEffect(ESound sound, AudioClip clip, bool isLoop, bool isResident,
        Action<uint> startCallback, Action<uint> finishCallback)
    {
        // Before Start has run there is no MainAudio, and the request is dropped without any
        // callback.
        if (MainAudio == null) return;

        currentID++;

        AudioSource effectSource = MainAudio.AddComponent<AudioSource>();
        effectSource.playOnAwake = false;
        effectSource.clip = clip;
        effectSource.loop = isLoop;
        effectSource.volume = effectVolume;
        effectSource.Play();

        SoundInfo info = new SoundInfo()
        {
            Sound = sound,
            PlayID = currentID,
            Source = effectSource,
            IsResident = isResident,
            OnStart = startCallback,
            OnFinish = finishCallback,
        };
        // The entry is registered before OnStart runs, so the callback can already pass its ID to
        // CleanSound.
        playingDic[currentID] = info;
        info.OnStart?.Invoke(info.PlayID);
    }

    public void CleanSound(uint id)
    {
        if (playingDic.ContainsKey(id))
        {
            // Unknown IDs and resident sounds are ignored.
            if (playingDic[id].IsResident) return;
            if (playingDic[id].Source != null)
            {
                playingDic[id].Source.Stop();
                Destroy(playingDic[id].Source);
            }

            playingDic.Remove(id);
        }
    }

    public void CleanAllEffects()
    {
        // Keys are copied so entries can be removed during the loop. Unlike CleanSound, this
        // removes resident entries too, and it calls no finish callbacks.
        List<uint> keys = new List<uint>(playingDic.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (playingDic[keys[i]].Source != null)
            {
                playingDic[keys[i]].Source.Stop();
                Destroy(playingDic[keys[i]].Source);
            }

            playingDic.Remove(keys[i]);
        }
    }

    /// <summary>
    /// 设置背景音乐音量 [0,1]
    /// </summary>
    public void SetBGMVolume(float volume)
    {
        bgmVolume = Mathf.Clamp01(volume);
        // During a fade the value is not applied directly; the fade-in picks it up instead.
        if (BGMSource != null && bgmFadeCoroutine == null)
        {
            BGMSource.volume = bgmVolume;
        }
    }

    /// <summary>
    /// 设置效果音音量 [0,1]
    /// </summary>
    public void SetEffectVolume(float volume)
    {
        effectVolume = Mathf.Clamp01(volume);
        // Applies to effects already playing, and through effectVolume to later ones.
        foreach (var item in playingDic)
        {
            if (item.Value.Source != null)
            {
                item.Value.Source.volume = effectVolume;
            }
        }
    }

    public float GetBGMVolume()
    {
        return bgmVolume;
    }

    public float GetEffectVolume()
    {
        return effectVolume;
    }

    private bool IsResidentSound(ESound sound)
    {
        for (int i = 0; i < ResidentSounds.Length; i++)
        {
            if (ResidentSounds[i] == sound) return true;
        }

        return false;
    }

    private string GetSoundPath(ESound sound)
    {
        int soundId = (int)sound;
        // IDs from 30000 to 39999 skip the configuration and use the lower-cased enum name, so a
        // member named Abc maps to Assets/Sound/Monster/abc.mp3.
        if (soundId >= 30000 && soundId < 40000)
        {
            return string.Format("Assets/Sound/Monster/{0}.mp3", sound.ToString().ToLower());
        }

        string soundPath = ConfigMgr.Instance.GetSoundPathByID(soundId);
        // Null makes PlayEffect log the sound and skip it.
        if (string.IsNullOrEmpty(soundPath))
        {
            return null;
        }

        return "Assets/" + soundPath;
    }
}
