using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// The engine stand-in's rules that the client rests on, checked through the client's own classes.
/// One collection: the frame loop and the scene are static, as in the Unity player.
[Collection("Engine")]
public class EngineStandInTests
{
    [Fact]
    public void ParticleHelper_StartsBeforeItsFirstUpdate_AndDestroysItselfAfterTheDuration()
    {
        var fx = new GameObject("fx", typeof(ParticleSystem));     // main.duration = 1s, not looping
        var helper = fx.AddComponent<ParticleHelper>();
        bool started = false, ended = false;
        int updatesAfterStart = 0;
        helper.StartAct = p => started = true;                     // assigned after Awake, before the first frame
        helper.UpdateAct = p => { if (started) updatesAfterStart++; };
        helper.EndAct = p => ended = true;

        PlayerLoop.RunFrame(0.5f);
        Assert.True(started);
        Assert.Equal(1, updatesAfterStart);

        PlayerLoop.RunFrame(0.5f);                                 // WaitForSeconds counts game time
        Assert.True(fx != null);

        PlayerLoop.RunFrame(0.6f);                                 // Destroy(gameObject) ran at the end of this frame
        Assert.True(fx == null);
        Assert.True(ended);                                        // OnDestroy
    }

    [Fact]
    public void GameFrame_InitsWhenItsObjectBecomesActive_AndOutlivesASceneLoad()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "proto-tests-engine");
        Directory.CreateDirectory(Application.persistentDataPath);
        SceneManager.RegisterScene("TestHall", () => new GameObject("HallRoot"));
        var leftOver = new GameObject("FromTheOldScene");

        var go = new GameObject("GameFrame");
        go.SetActive(false);
        var frame = go.AddComponent<GameFrame>();
        Assert.False(frame.IsInit());                              // no Awake on an inactive object
        go.SetActive(true);
        Assert.True(frame.IsInit());
        Assert.Same(frame, GameFrame.Instance);
        Assert.True(go.AddComponent<TalkMgr>().IsInit());          // Awake runs inside AddComponent

        SceneManager.LoadScene("TestHall");
        PlayerLoop.RunFrame(0.02f);
        Assert.Equal("TestHall", SceneManager.GetActiveScene().name);
        Assert.True(leftOver == null);
        Assert.True(go != null);                                   // GameFrame.OnEnable: DontDestroyOnLoad
        Assert.NotNull(GameObject.Find("HallRoot"));
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void BtnGroup_FromAView_FindsItsPartsAndClonesItsButtonTemplate()
    {
        var view = ViewLoader.Load(string.Join("\n",
            ".: BtnGroup",
            "CloseBtn: Button",
            "Btns",
            "!Btns/BtnItem: Button",
            "Btns/BtnItem/Label: Text"), "BtnGroup", null);
        var layer = new GameObject("Popup");
        var panel = Object.Instantiate(view, layer.transform);
        var group = panel.GetComponent<BtnGroup>();
        PlayerLoop.RunFrame(0.02f);                                // Start: transform.Find("CloseBtn"), Find("Btns")

        var clicked = new List<string>();
        group.Init(new List<BtnGroupData> { new BtnGroupData("A", () => clicked.Add("A")), new BtnGroupData("B", () => clicked.Add("B")) });

        var btns = panel.transform.Find("Btns");
        Assert.Equal(3, btns.childCount);                          // the inactive template and two active clones
        Assert.False(btns.GetChild(0).gameObject.activeSelf);
        Assert.Equal("B", btns.GetChild(2).GetComponentInChildren<Text>().text);
        btns.GetChild(2).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { "B" }, clicked);
        Assert.Null(view.transform.Find("Btns/BtnItem(Clone)")); // the view itself is untouched

        panel.transform.Find("CloseBtn").GetComponent<Button>().onClick.Invoke();   // BtnGroup.Close destroys
        PlayerLoop.RunFrame(0.02f);
        Assert.True(panel == null);
        Object.DestroyImmediate(layer);
    }
}
