/*
 * Loads scenes by the name of their EScene value. Once a scene is in, it clears the parts of
 * DataMgr that the transition invalidates and creates a root GameObject carrying that scene's
 * script. LoadScene starts a coroutine, and ResetSceneData runs after the load while CurrentScene
 * still names the scene being left, for Hall and Game. Only one scene object exists at a time,
 * because the previous one is destroyed before each load. Initialization is reported finished in
 * Awake with no further setup.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneMgr : MgrSingleton<SceneMgr>
{
    /// <summary>
    /// Still holds the previous scene while ResetSceneData runs for Hall and Game, which is how
    /// those cases tell a transition from Login apart.
    /// </summary>
    private EScene CurrentScene;
    /// <summary>
    /// Root object for the active scene's script; it is null after a Logo load, which creates none.
    /// </summary>
    private GameObject SceneObject;

    private void Awake()
    {
        GameFrame.Instance.MgrInitFinished();
        FinishInit();
    }

    public void LoadScene(EScene scene)
    {
        StartCoroutine(LoadSceneAsync(scene));
    }

    IEnumerator LoadSceneAsync(EScene scene)
    {
        string sceneName = scene.ToString();
        Log.Info("开始加载场景：" + sceneName);
        // Destroyed before the load starts, so the old scene script is gone even while the new
        // scene is loading.
        if (SceneObject != null)
        {
            Destroy(SceneObject);
            SceneObject = null;
        }

        // Logo and Login are not awaited. The coroutine sets CurrentScene at once, and the
        // completed callback runs ResetSceneData later; neither of those cases reads CurrentScene.
        if (scene == EScene.Logo || scene == EScene.Login)
        {
            AsyncOperation sceneAsync = SceneManager.LoadSceneAsync(sceneName);
            sceneAsync.completed += (op) =>
            {
                Log.Info("场景加载完成回调：" + sceneName);
                ResetSceneData(scene); // 重置场景数据
            };
        }
        else
        {
            // Other scenes are awaited, so ResetSceneData below still sees the previous scene in
            // CurrentScene.
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
            ResetSceneData(scene); // 重置场景数据
        }

        // For Logo and Login this runs as soon as loading has started.
        Log.Info("场景加载完成：" + scene.ToString());
        CurrentScene = scene;
    }

    /// <summary>
    /// 重置场景数据
    /// </summary>
    /// <param name="scene"></param>
    private void ResetSceneData(EScene scene)
    {
        switch (scene)
        {
            case EScene.Logo:
                DataMgr.Instance.CleanPlayerData();
                DataMgr.Instance.CleanGameData();
                DataMgr.Instance.CleanRoomData();
                DataMgr.Instance.CleanSocialData();
                break;
            case EScene.Login:
                DataMgr.Instance.CleanPlayerData();
                DataMgr.Instance.CleanGameData();
                DataMgr.Instance.CleanRoomData();
                DataMgr.Instance.CleanSocialData();
                SceneObject = new GameObject("LoginScene");
                SceneObject.AddComponent<LoginScene>();
                break;
            case EScene.Hall:
                // Coming from Login clears game, room and social data. Coming from any other scene
                // clears only game data, keeping room and social data. Player data is kept either
                // way.
                if (CurrentScene == EScene.Login)
                {
                    DataMgr.Instance.CleanGameData();
                    DataMgr.Instance.CleanRoomData();
                    DataMgr.Instance.CleanSocialData();
                }
                else
                {
                    // 游戏-大厅互相切换
                    DataMgr.Instance.CleanGameData();
                }

                SceneObject = new GameObject("HallScene");
                SceneObject.AddComponent<HallScene>();
                break;
            case EScene.Game:
                // From Login the same three sets are cleared. From any other scene game data is
                // kept while room and social data are cleared.
                if (CurrentScene == EScene.Login)
                {
                    DataMgr.Instance.CleanGameData();
                    DataMgr.Instance.CleanRoomData();
                    DataMgr.Instance.CleanSocialData();
                }
                else
                {
                    DataMgr.Instance.CleanRoomData();
                    DataMgr.Instance.CleanSocialData();
                }

                SceneObject = new GameObject("GameScene");
                SceneObject.AddComponent<GameScene>();
                break;
        }
    }

    public T GetSceneScript<T>()
    {
        // Looks on the current scene object, so it only works after ResetSceneData has created
        // one.
        return SceneObject.GetComponent<T>();
    }

    public EScene GetCurrentScene()
    {
        return CurrentScene;
    }
}
