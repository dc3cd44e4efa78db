/*
 * Drives a loading screen: a fill bar, a percentage, a tip line and a randomly chosen monster
 * animation that walks along the bar. Callers push progress through SetProgress or
 * SetDownloadProgress. Each of these sets the shared TargetProgress and starts its own coroutine,
 * at most one at a time; the coroutine eases CurProgress toward the target every frame and closes
 * the screen a second after reaching 1. Both calls also reset LoadTime, which Update uses as a
 * watchdog: more than 20 seconds without a progress call opens a failure popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 加载界面
/// </summary>
public class LoadStable : BaseUI
{
    /// <summary>
    /// The tip table and monster id list are created in the constructor, so they exist before
    /// Awake. OnEnable does not clear the tip table, so its tips carry over between shows.
    /// </summary>
    public LoadStable()
    {
        ProgressTipDic = new Dictionary<string, float>();
        MonsterIDs = new List<int> { 101, 301, 401, 701 };
    }

    // 进度条背景
    private RectTransform ProgressBG;
    // 进度条
    private Image ProgressBar;
    // 进度值
    private Text ProgressValue;
    // 进度提示
    private Text ProgressTips;
    // 模型
    private RectTransform Model;
    private GameObject Monster;

    /// <summary>
    /// Seconds since the last progress call, read by the watchdog in Update.
    /// </summary>
    private float LoadTime = 0f;

    // 目标进度
    private float TargetProgress;
    // 当前进度
    private float CurProgress;
    // 加载协程
    private Coroutine LoadProgressLive;
    // 下载协程
    private Coroutine DownloadProgressLive;

    // 进度提示表
    private Dictionary<string, float> ProgressTipDic;
    // 怪物ID表
    private List<int> MonsterIDs;

    private void Awake()
    {
        ProgressBG = transform.Find("Main/Progress/BG").GetComponent<RectTransform>();
        ProgressBar = transform.Find("Main/Progress/Bar").GetComponent<Image>();
        ProgressValue = transform.Find("Main/Progress/Value").GetComponent<Text>();
        Model = transform.Find("Main/Progress/Model").GetComponent<RectTransform>();
        ProgressTips = transform.Find("Main/Progress/Tips").GetComponent<Text>();
    }

    private void OnEnable()
    {
        ProgressBar.fillAmount = 0;
        ProgressValue.text = "0%";
        Model.anchoredPosition = Vector2.zero;
        // Random.Range with integers excludes the upper bound, so any index of MonsterIDs can be
        // picked. A monster from an earlier show is destroyed before the new one is placed under
        // Model, and the negative x scale mirrors it horizontally.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("spine.monster", $"Assets/Spine/Monster/monster_{MonsterIDs[Random.Range(0, MonsterIDs.Count)]}.prefab", go =>
        {
            if (Monster != null) Destroy(Monster);
            Monster = Instantiate(go, Model);
            Monster.transform.localScale = new Vector3(-0.5f, 0.5f, 0.5f);
            Monster.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            Monster.GetComponent<SpineHelper>().PlayHeroState(SpineHelper.EHeroState.Move, true);
            Monster.GetComponent<SpineHelper>().SetTimeScaler(0.5f);
        });
        ProgressTips.text = "";
        TargetProgress = 0;
        CurProgress = 0;
        LoadTime = 0f;
    }

	/// <summary>
	/// Stops the load coroutine, destroys the monster instance and drops the cached references.
	/// </summary>
	private void OnDestroy()
    {
        if (LoadProgressLive != null) StopCoroutine(LoadProgressLive);
        LoadTime = 0f;
		ProgressBG = null;
		ProgressBar = null;
		ProgressValue = null;
		if (Monster != null) Destroy(Monster);
		Model = null;
		ProgressTips = null;
		TargetProgress = 0;
		CurProgress = 0;
    }

    private void Update()
    {
        LoadTime += Time.deltaTime;

        // After 20 seconds with no SetProgress or SetDownloadProgress call, the failure popup
        // opens. Its first button opens the feedback panel and its second quits the application.
        if (LoadTime > 20 && MgrSingleton<UIMgr>.Instance != null)
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.PopWindow, obj =>
            {
                PopWindow window = obj.GetComponent<PopWindow>();
                window.Init(PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, "加载失败！请重新进入游戏！", () =>
                {
                    MgrSingleton<UIMgr>.Instance.OpenUI(EUI.FeedbackPanel, o =>
                    {
                        o.GetComponent<FeedbackPanel>().SetCloseFlag(true);
                    });
                }, "提交反馈", () =>
                {
                    Application.Quit();
                }, "退出游戏", "提示");
            });

            // Setting LoadTime far below zero keeps the popup from reopening every frame. Only a
            // new progress call, which resets it to 0, re-arms the watchdog.
            LoadTime = -999999f;
        }
    }

    public void SetProgress(float progress, string tips)
    {
        // The bar target is clamped to 0..1, but the tip table stores the raw value. Sending the
        // same tip again only updates its value.
        TargetProgress = Mathf.Clamp01(progress);

        if (ProgressTipDic.ContainsKey(tips))
            ProgressTipDic[tips] = progress;
        else
            ProgressTipDic.Add(tips, progress);

        // The coroutine is started only once; later calls just move the target it chases.
        if (LoadProgressLive == null) LoadProgressLive = StartCoroutine(LoadProgressRun());
        LoadTime = 0f;
    }

    private IEnumerator LoadProgressRun()
    {
        // The loop ends only when CurProgress is within 0.001 of 1, so a caller must eventually
        // send a progress near 1 for the screen to close.
        while (Mathf.Abs(CurProgress - 1) > 0.001f)
        {
            // After each frame, the shown value moves by a deltaTime*5 fraction of the remaining
            // gap and snaps to the target once within 0.01. For example, going from 0.2 toward 0.8
            // with deltaTime 0.02 gives 0.26.
            yield return null;

            // 如果进度相近直接模拟更新
            if (Mathf.Abs(CurProgress - TargetProgress) > 0.01)
                CurProgress = Mathf.Lerp(CurProgress, TargetProgress, Time.deltaTime * 5f);
            else
                CurProgress = TargetProgress;

            ProgressBar.fillAmount = CurProgress;
            ProgressValue.text = (CurProgress * 100).ToString("0") + "%";
            // The monster's x position follows the bar, from 0 up to the background's width.
            Model.anchoredPosition = new Vector2(CurProgress * ProgressBG.rect.width, 0);
            float tipProgress = 0f;
            string curTips = "";
            // Shows the tip registered with the highest progress that is still ahead of the bar.
            // With tips at 0.3 and 0.6 and the bar at 0.2, the 0.6 tip is shown; once the bar
            // passes every value, the line is empty.
            foreach (KeyValuePair<string, float> p in ProgressTipDic)
            {
                if (p.Value > CurProgress && p.Value > tipProgress)
                {
                    curTips = p.Key;
                    tipProgress = p.Value;
                }
            }
            ProgressTips.text = curTips;
        }
        ProgressBar.fillAmount = 1f;
        ProgressValue.text = "100%";
        Model.anchoredPosition = new Vector2(ProgressBG.rect.width, 0);
        // At the end, the tip registered at exactly 1 is shown. If there is none, the default pair
        // has a null key and the fixed completion text is used instead.
        var tip = ProgressTipDic.FirstOrDefault(p => p.Value == 1);
        ProgressTips.text = tip.Key ?? "加载完成";
        yield return new WaitForSeconds(1f);

        // The handle is cleared only after the one-second pause and just before closing, so a
        // later SetProgress call starts a fresh coroutine.
        LoadProgressLive = null;
        Close();
    }

    public void SetDownloadProgress(float progress, string tips)
    {
        // Shares TargetProgress and CurProgress with the load path, but sets the tip text directly
        // instead of through the tip table.
        TargetProgress = Mathf.Clamp01(progress);
        ProgressTips.text = tips;
        if (DownloadProgressLive == null) DownloadProgressLive = StartCoroutine(DownloadProgressRun());
        LoadTime = 0f;
    }

    private IEnumerator DownloadProgressRun()
    {
        // Uses the same easing as the load loop without the tip selection, and ends on the fixed
        // download-complete text.
        while (Mathf.Abs(CurProgress - 1) > 0.001f)
        {
            yield return null;

            // 如果进度相近直接模拟更新
            if (Mathf.Abs(CurProgress - TargetProgress) > 0.01)
                CurProgress = Mathf.Lerp(CurProgress, TargetProgress, Time.deltaTime * 5f);
            else
                CurProgress = TargetProgress;

            ProgressBar.fillAmount = CurProgress;
            ProgressValue.text = (CurProgress * 100).ToString("0") + "%";
            Model.anchoredPosition = new Vector2(CurProgress * ProgressBG.rect.width, 0);
        }
        ProgressBar.fillAmount = 1f;
        ProgressValue.text = "100%";
        Model.anchoredPosition = new Vector2(ProgressBG.rect.width, 0);
        ProgressTips.text = "下载完成";
        yield return new WaitForSeconds(1f);

        DownloadProgressLive = null;
        Close();
    }
}
