/*
 * Runs login as a chain of callbacks on one panel: each version reply either hands control to
 * VersionMgr and ends the chain, or issues the next request. The last step is a coroutine that
 * waits for NetMgr to publish a login server address before it posts. The account is kept in a
 * field because the later steps run after the click handler has returned.
 */
using System;
using System.Collections;
using Proto;
using TMPro;
using UnityEngine;

/// <summary>
/// 登录界面：账号、密码、登录按钮。
/// 登录流程：程序版本 → 资源版本 → 负载均衡取登录服 → 登录服POST → 连接Gate（之后由 NetMgr.OnLoginGateCallback 接手）。
/// </summary>
public class LoginPanel : BaseUI
{
    private TMP_InputField AccountInput;
    private TMP_InputField PasswordInput;
    private ButtonHelper LoginBtn;

    private string Account;
    private Coroutine LoginLive;

    private void Awake()
    {
        AccountInput = transform.Find("Main/Window/AccountInput").GetComponent<TMP_InputField>();
        PasswordInput = transform.Find("Main/Window/PasswordInput").GetComponent<TMP_InputField>();
        LoginBtn = transform.Find("Main/Window/LoginBtn").GetComponent<ButtonHelper>();
    }

    private void Start()
    {
        // 上次登录的账号
        AccountInput.text = LocalSetting.GetGlobalString(LocalSetting.LastAccount);
        LoginBtn.SetNormalClickCallback(OnLoginBtnClick);
    }

    private void OnDestroy()
    {
        LoginBtn.ClearClickCallback();
        AccountInput = null;
        PasswordInput = null;
        LoginBtn = null;
    }

    private void OnLoginBtnClick(object[] obj)
    {
        // The account is trimmed once here, and this value, not the raw input, is saved and sent,
        // so " abc " logs in as "abc".
        Account = AccountInput.text.Trim();
        if (string.IsNullOrEmpty(Account))
        {
            MgrSingleton<UIMgr>.Instance.PopLine("请输入账号");
            return;
        }
        // The account is saved before any version check, so it is remembered even when an update
        // stops the login.
        LocalSetting.SaveGlobalString(LocalSetting.LastAccount, Account);

        // 先检查程序版本，再检查资源版本，都不需要更新时才登录
        MgrSingleton<NetMgr>.Instance.GetProgVersion(Account, OnProgVersionCallback);
    }

    private void OnProgVersionCallback(string version)
    {
        // Only a strictly higher server version stops here. Server "1.3" against local "1.2.9"
        // gives a positive result; equal or lower versions carry on.
        if (CompareVersion(version, VersionMgr.ProgVersion) > 0)
        {
            // 服务器要求的程序版本更高：交给 VersionMgr 弹出更新提示
            MgrSingleton<VersionMgr>.Instance.CheckProgVersion(Account);
            return;
        }
        MgrSingleton<NetMgr>.Instance.GetResVersion(Account, OnResVersionCallback);
    }

    private void OnResVersionCallback(string version)
    {
        if (CompareVersion(version, VersionMgr.ResVersion) > 0)
        {
            MgrSingleton<VersionMgr>.Instance.CheckResVersion(Account);
            return;
        }
        // If this point is reached again, for example after a repeated click, the earlier wait is
        // stopped so only one coroutine posts.
        if (LoginLive != null)
        {
            StopCoroutine(LoginLive);
        }
        LoginLive = StartCoroutine(LoginRun());
    }

    private IEnumerator LoginRun()
    {
        // 取登录服：Release下并行测速，第一个应答的地址即可用
        MgrSingleton<NetMgr>.Instance.GetLoginServer();
        // This is checked once per frame; if an earlier attempt already set the address, it passes
        // on the first check.
        yield return new WaitUntil(() => !string.IsNullOrEmpty(MgrSingleton<NetMgr>.Instance.Login_Server));
        LoginLive = null;

        C2A_Login req = new C2A_Login();
        req.Account = Account;
        // The password is read now, after the waits, not at click time.
        req.Password = PasswordInput.text;
        req.Platform = Environment.Platform.ToString();
        req.Channel = Environment.Channel.ToString();
        req.Mode = Environment.RunMode.ToString();
        req.ProgVer = VersionMgr.ProgVersion;
        req.ResVer = VersionMgr.ResVersion;
        MgrSingleton<NetMgr>.Instance.HttpPost<C2A_Login, A2C_Login>(MgrSingleton<NetMgr>.Instance.Login_Server, OuterMessage.C2A_Login, req, OnLoginCallback);
    }

    private void OnLoginCallback(A2C_Login data)
    {
        // Any nonzero Error ends here with a generic prompt; the server's Message only goes to the
        // log.
        if (data.Error != ErrorCode.ERR_Success)
        {
            Log.NetError("登录失败，错误码：{0}，错误信息：{1}", data.Error, data.Message);
            MgrSingleton<UIMgr>.Instance.PopMessage("登录失败，请检查账号和密码");
            return;
        }
        Log.Net("登录成功，Gate[{0}]", data.Address);
        MgrSingleton<NetMgr>.Instance.ConnectGate(data.Address, data.Token, data.GateId);
    }

    /// <summary>
    /// 按点分的数字逐段比较版本号（"1.2.10" > "1.2.9"），a 更新时返回正数。
    /// </summary>
    private static int CompareVersion(string a, string b)
    {
        string[] x = (a ?? "").Trim().Split('.');
        string[] y = (b ?? "").Trim().Split('.');
        for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
        {
            // A segment that is missing or not a number counts as 0, so "1.2" equals "1.2.0" and
            // "1.x" equals "1.0".
            long.TryParse(i < x.Length ? x[i] : "0", out long m);
            long.TryParse(i < y.Length ? y[i] : "0", out long n);
            if (m != n)
            {
                return m.CompareTo(n);
            }
        }
        return 0;
    }
}
