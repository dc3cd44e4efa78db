/*
 * Loads the game's managers as components on one persistent GameFrame object, in three tiers:
 * login, hall and game. PushGameFrame picks a tier from the scene and starts a coroutine that adds
 * each manager type in list order. After each one it waits until that manager calls
 * MgrInitFinished, which sets the shared MgrInited flag, and then reports progress. Per-tier flags
 * make a tier that has already loaded report 1 at once. The Logo scene removes every manager and
 * clears those flags. UIData describes one UI entry and the GameObjects created for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Objs is created empty in the constructor, so callers can add to it without a null check.
/// </summary>
public class UIData
{
    public EUILayer UILayer;
    public EUIType UIType;
    public EUI UI;
    public string UIName;
    public bool AllowMulti;
    public List<GameObject> Objs;

    public UIData(EUILayer layer, EUIType type, EUI ui, string name, bool allowMulti)
    {
        UILayer = layer;
        UIType = type;
        UI = ui;
        UIName = name;
        AllowMulti = allowMulti;

        Objs = new List<GameObject>();
    }
}

public class GameFrame : MgrSingleton<GameFrame>
{
    //登录系统管理器类型列表
    private List<Type> LoginMgrList = new List<Type>()
    {
        typeof(ResMgr),
        typeof(FontMgr),
        typeof(ShaderMgr),
        typeof(UIMgr),
        typeof(DataMgr),
        typeof(NetMgr),
        typeof(VersionMgr),
        typeof(ConfigMgr),
        typeof(SceneMgr),
        typeof(SoundMgr),
        typeof(CameraMgr),
        typeof(HotKeyMgr),
    };

    //大厅系统管理器类型列表
    private List<Type> HallMgrList = new List<Type>()
    {
        typeof(FuncMgr),
        typeof(TalkMgr),
    };

    //游戏内系统管理器类型列表
    private List<Type> GameMgrList = new List<Type>()
    {
    };

    //是否引动过的标记
    private bool IsLoginInit = false;
    private bool IsHallInit = false;
    private bool IsGameInit = false;

    public string UID = "";

    /// <summary>
    /// Set from the Inspector. Awake forces it off outside the Windows and macOS editors, so it can
    /// only stay true in the editor.
    /// </summary>
    public bool UseLocalAsset;

    /// <summary>
    /// Handshake flag shared by the three init coroutines. Only one manager is awaited at a time,
    /// so a single flag is enough.
    /// </summary>
    private bool MgrInited = false;

    /// <summary>
    /// Handle of the running init coroutine. It is null when idle, and PushGameFrame uses it to
    /// stop a pending load.
    /// </summary>
    private Coroutine InitRun;

    private void Awake()
    {
        // If an instance is already registered, its GameObject is removed at once, before this one
        // registers itself through FinishInit.
        if (MgrSingleton<GameFrame>.Instance != null)
        {
            DestroyImmediate(MgrSingleton<GameFrame>.Instance.gameObject);
        }

        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
        {
            UseLocalAsset = false;
        }

        // The log file is opened before FinishInit, so logging is ready once this object counts as
        // initialised.
        Log.InitLogFile();

        FinishInit();
    }

    private void OnEnable()
    {
        DontDestroyOnLoad(gameObject);

        // Only when the game starts in the Login scene is a LoginScene object created and the
        // canvas match set from the display's size.
        if (SceneManager.GetActiveScene().name == EScene.Login.ToString())
        {
            GameObject loginSceneObj = new GameObject("LoginScene"); ;
            loginSceneObj.AddComponent(typeof(LoginScene));

            Environment.RefreshCanvasMatch(Display.main.systemWidth, Display.main.systemHeight);
        }
    }

    private void OnDestroy()
    {
        Log.StopLogWrite();
    }

    public void PushGameFrame(EScene scene, Action<float> progressCallback)
    {
        // A call made while a stage is still loading stops that load, then the new request is
        // started.
        if (InitRun != null)
        {
            StopCoroutine(InitRun);
            InitRun = null;
        }

        switch (scene)
        {
            case EScene.Logo:
                {
                    // This starts no coroutine, so InitRun stays null and no progress callback
                    // fires.
                    CleanAllMgr();
                }
                break;
            case EScene.Login:
                {
                    InitRun = StartCoroutine(InitLogin(progressCallback));
                }
                break;
            case EScene.Hall:
                {
                    InitRun = StartCoroutine(InitHall(progressCallback));
                }
                break;
            default:
                {
                    // Every scene other than Logo, Login and Hall loads the game tier.
                    InitRun = StartCoroutine(InitGame(progressCallback));
                }
                break;
        }
    }

    private IEnumerator InitLogin(Action<float> progressCallback)
    {
        // A tier that has already loaded skips all work and reports 1 once.
        if (!IsLoginInit)
        {
            float progress = 0;
            int count = 0;
            for (int i = 0; i < LoginMgrList.Count; i++)
            {
                // This is reset before AddComponent because the new component's Awake runs inside
                // that call and may call MgrInitFinished right away, as CameraMgr does. Resetting
                // afterwards would lose that signal and hang the wait below.
                MgrInited = false;

                float startTime = Time.time;

                if (gameObject.GetComponent(LoginMgrList[i]) != null)
                {
                    Destroy(gameObject.GetComponent(LoginMgrList[i]));
                }

                gameObject.AddComponent(LoginMgrList[i]);
                yield return null;

                Log.Info("开始加载[{0}]系统，进度为：{1}/{2}", LoginMgrList[i].ToString(), i + 1, LoginMgrList.Count);

                // With the 12 login managers, finishing the third gives 3 / 12 = 0.25.
                progress = (float)(++count) / LoginMgrList.Count;

                yield return new WaitUntil(() => { return MgrInited; });
                Log.Info("完成加载[{0}]系统，进度为：{1}/{2}，耗费时长：{3}", LoginMgrList[i].ToString(), i + 1, LoginMgrList.Count, (Time.time - startTime).ToString("F4"));

                // Progress is reported only after the manager has signalled ready, so the value
                // never runs ahead of real completion.
                progressCallback?.Invoke(progress);

                yield return null;
            }

            progressCallback?.Invoke(1);
            // This is set only after the loop ends. If PushGameFrame stops the load midway, the
            // flag stays false and the next request removes and re-adds every manager from the
            // start.
            IsLoginInit = true;
        }
        else
        {
            progressCallback?.Invoke(1);
            yield return null;
        }

        // Clearing the handle marks the loader idle.
        InitRun = null;
    }

    private IEnumerator InitHall(Action<float> progressCallback)
    {
        if (!IsHallInit)
        {
            float progress = 0;
            int count = 0;
            for (int i = 0; i < HallMgrList.Count; i++)
            {
                MgrInited = false;

                if (gameObject.GetComponent(HallMgrList[i]) != null)
                {
                    Destroy(gameObject.GetComponent(HallMgrList[i]));
                }

                gameObject.AddComponent(HallMgrList[i]);

                Log.Info("开始加载[{0}]系统，进度为：{1}/{2}", HallMgrList[i].ToString(), i + 1, HallMgrList.Count);

                // With the two hall managers, the callback gets 0.5 and then 1.
                progress = (float)(++count) / HallMgrList.Count;

                yield return new WaitUntil(() => { return MgrInited; });

                progressCallback?.Invoke(progress);

                yield return null;
            }

            progressCallback?.Invoke(1);
            IsHallInit = true;
        }
        else
        {
            progressCallback?.Invoke(1);
            yield return null;
        }

        InitRun = null;
    }

    private IEnumerator InitGame(Action<float> progressCallback)
    {
        if (!IsGameInit)
        {
            float progress = 0;
            int count = 0;
            for (int i = 0; i < GameMgrList.Count; i++)
            {
                MgrInited = false;

                gameObject.AddComponent(GameMgrList[i]);

                if (gameObject.GetComponent(GameMgrList[i]) != null)
                {
                    Destroy(gameObject.GetComponent(GameMgrList[i]));
                }

                Log.Info("开始加载[{0}]系统，进度为：{1}/{2}", GameMgrList[i].ToString(), i + 1, GameMgrList.Count);

                progress = (float)(++count) / GameMgrList.Count;
                yield return new WaitUntil(() => { return MgrInited; });

                progressCallback?.Invoke(progress);
                yield return null;
            }

            progressCallback?.Invoke(1);
            IsGameInit = true;
            // With no game managers the coroutine would end inside StartCoroutine, before InitRun is assigned, and the
            // stale handle would make the next PushGameFrame (back to the hall) a no-op.
            yield return null;
        }
        else
        {
            progressCallback?.Invoke(1);
            yield return null;
        }

        InitRun = null;
    }

    /// <summary>
    /// Managers call this once their setup is done, to release the wait in the running init
    /// coroutine.
    /// </summary>
    public void MgrInitFinished()
    {
        MgrInited = true;
    }

    /// <summary>
    /// Removes the game, hall and login managers, in that order. Unity's Destroy takes effect at
    /// the end of the frame, not immediately.
    /// </summary>
    private void CleanAllMgr()
    {
        for (int i = 0; i < GameMgrList.Count; i++)
        {
            if (gameObject.GetComponent(GameMgrList[i]) != null)
            {
                Destroy(gameObject.GetComponent(GameMgrList[i]));
            }
        }

        for (int i = 0; i < HallMgrList.Count; i++)
        {
            if (gameObject.GetComponent(HallMgrList[i]) != null)
            {
                Destroy(gameObject.GetComponent(HallMgrList[i]));
            }
        }

        for (int i = 0; i < LoginMgrList.Count; i++)
        {
            if (gameObject.GetComponent(LoginMgrList[i]) != null)
            {
                Destroy(gameObject.GetComponent(LoginMgrList[i]));
            }
        }

        // With the flags cleared, the next Login, Hall or game push builds its managers from
        // scratch.
        IsGameInit = false;
        IsHallInit = false;
        IsLoginInit = false;
    }
}
