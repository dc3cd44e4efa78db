/*
 * Collects a feedback reason and a free-text description, then starts a log upload named after the
 * best account identifier available. UploadLogFinish takes the path the log was stored at and
 * posts the feedback as JSON to the balance server. OnFeedbackCallBack reports the result and
 * closes the panel in every case. A flag set through SetCloseFlag makes destroying the panel quit
 * the application.
 */
using static HttpJsonUtility;
using Newtonsoft.Json;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FeedbackPanel : BaseUI
{
    /// <summary>
    /// The reason sent to the server is the sibling index of the first active toggle in this group.
    /// </summary>
    private ToggleGroup ReasonGroup;
    private TMP_InputField Describe;
    private Button CommitBtn;
    private Button CloseBtn;
    /// <summary>
    /// When true, OnDestroy quits the application instead of clearing references.
    /// </summary>
    private bool CloseGame;

    private void Awake()
    {
        ReasonGroup = transform.Find("Frame/ReasonGroup").GetComponent<ToggleGroup>();
        Describe = transform.Find("Frame/Describe/Input").GetComponent<TMP_InputField>();
        CommitBtn = transform.Find("Frame/CommitBtn").GetComponent<Button>();
        CloseBtn = transform.Find("Frame/CloseBtn").GetComponent<Button>();
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so showing the panel again never
    /// registers them twice.
    /// </summary>
    private void OnEnable()
    {
        CommitBtn.onClick.AddListener(OnCommitBtnClick);
        CloseBtn.onClick.AddListener(Close);
        HotKeyMgr.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        CommitBtn.onClick.RemoveListener(OnCommitBtnClick);
        CloseBtn.onClick.RemoveListener(Close);
        HotKeyMgr.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    public void SetCloseFlag(bool flag)
    {
        CloseGame = flag;
    }

    private void OnDestroy()
    {
        // Quitting returns early, so the references are not cleared on that path.
        if (CloseGame)
        {
            Application.Quit();
            return;
        }

        ReasonGroup = null;
        Describe = null;
        CommitBtn = null;
    }

    private void OnCommitBtnClick()
    {
        // Length counts UTF-16 characters, so a 9-character description is rejected and a
        // 10-character one passes.
        if (string.IsNullOrEmpty(Describe.text) || Describe.text.Length < 10)
        {
            UIMgr.Instance.PopLine("请具体描述一下您遇到的问题,至少10个字符");
            return;
        }

        // Without a network manager the commit does nothing and shows no message.
        if (NetMgr.Instance == null)
        {
            return;
        }

        // Falls back first to the saved LAST_ACCOUNT setting, then to the literal NewPlayer when
        // no account is known.
        if (DataMgr.Instance == null || DataMgr.Instance.PlayerData == null || DataMgr.Instance.PlayerData.AccountId == 0)
        {
            if (string.IsNullOrEmpty(LocalSetting.GetGlobalString("LAST_ACCOUNT")))
            {
                Log.UpdateLog("NewPlayer");
                return;
            }

            Log.UpdateLog(LocalSetting.GetGlobalString("LAST_ACCOUNT"));
            return;
        }

        Log.UpdateLog(DataMgr.Instance.PlayerData.AccountId.ToString());
    }

    public void UploadLogFinish(string ossPath)
    {
        // AccountId is always 0 here. Account is LAST_ACCOUNT parsed as a long and turned back
        // into a string, or "0" when the setting is empty. The reason is a zero-based toggle
        // position, e.g. the third toggle sends 2.
        var content = JsonConvert.SerializeObject(new SubmitPlayerFeedbackRequest()
        {
            AccountId = 0,
            Account = (string.IsNullOrEmpty(LocalSetting.GetGlobalString("LAST_ACCOUNT")) ? 0 : long.Parse(LocalSetting.GetGlobalString("LAST_ACCOUNT"))).ToString(),

            Platform = Environment.Platform.ToString(),
            Channel = Environment.Channel.ToString(),
            Reason = ReasonGroup.GetFirstActiveToggle().transform.GetSiblingIndex(),
            Describe = Describe.text,
            LogAddress = ossPath,
        }
    );
        // The server reply goes to OnFeedbackCallBack.
        NetMgr.Instance.HttpPost(NetMgr.Balance_Server + "/feedback", content, OnFeedbackCallBack);
    }

    private void OnFeedbackCallBack(string json)
    {
        try
        {
            var r = JsonConvert.DeserializeObject<SubmitPlayerFeedbackResponse>(json);

            // A nonzero Error is a server-side rejection; its code and message are logged before
            // the player sees a generic retry notice.
            if (r.Error != 0)
            {
                Log.NetError("反馈失败，错误码[{0}]:{1}", r.Error, r.Message);
                UIMgr.Instance.PopMessage("反馈失败,请稍后重试");
                return;
            }

            UIMgr.Instance.PopMessage("反馈成功");
        }
        catch (Exception e)
        {
            // A reply that cannot be parsed is written to the console together with the raw JSON.
            Console.WriteLine("解析JSON失败：" + e.Message + "  \n" + json);
            UIMgr.Instance.PopMessage("反馈失败,请稍后重试");
        }
        finally
        {
            // Runs after success, rejection or a parse failure alike, so the panel always closes
            // once a reply arrives.
            Close();
        }
    }
}
