/*
 * Lets a new player name a role: each edit checks the name's length, which shows or hides a tip
 * and sets the OK button gray or normal, and OK sends the name to the gate server. Start wires the
 * UI listeners and subscribes to two NetMgr callbacks, and OnDestroy removes both, so the
 * singleton does not call into a destroyed panel. A failed create reply shows a tip, and a
 * successful one hands the role info to DataMgr. A later set-country message opens the country
 * panel and closes this one.
 */
using Proto;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CreateRolePanel : BaseUI
{
    private TMP_InputField NameInput;
    private GameObject Tips;
    private Button OkBtn;

    void Start()
    {
        NameInput = transform.Find("Main/Window/NameInput").GetComponent<TMP_InputField>();
        Tips = transform.Find("Main/Window/Tips").gameObject;
        OkBtn = transform.Find("Main/Window/OKBtn").GetComponent<Button>();

        NameInput.onValueChanged.AddListener(OnNameInputChange);
        OkBtn.onClick.AddListener(OnOkBtnClick);
        // The button stays gray until an edit passes the length check.
        OkBtn.GetComponent<ButtonHelper>().SetState(ButtonHelper.EButtonState.Gray);

        MgrSingleton<NetMgr>.Instance.G2C_CreateRole_Callback += OnCreateRoleCallback;
        MgrSingleton<NetMgr>.Instance.L2C_SetCountry_Callback += OnSetCountryCallback;
    }

    private void OnDestroy()
    {
        NameInput.onValueChanged.RemoveListener(OnNameInputChange);
        OkBtn.onClick.RemoveListener(OnOkBtnClick);

        NameInput = null;
        Tips = null;
        OkBtn = null;


        MgrSingleton<NetMgr>.Instance.G2C_CreateRole_Callback -= OnCreateRoleCallback;
        MgrSingleton<NetMgr>.Instance.L2C_SetCountry_Callback -= OnSetCountryCallback;
    }

    private void OnNameInputChange(string str)
    {
        //判断昵称
        if (NameInput.text.Length < 4 || NameInput.text.Length > 12)
        {
            // The check reads the field's text rather than the passed string and counts
            // characters, so "abc" (3) fails while any 4 to 12 character name passes.
            Tips.GetComponent<TextMeshProUGUI>().text = "***昵称长度为4~12位***";
            Tips.SetActive(true);
            OkBtn.GetComponent<ButtonHelper>().SetState(ButtonHelper.EButtonState.Gray);
        }
        else
        {
            Tips.SetActive(false);
            OkBtn.GetComponent<ButtonHelper>().SetState(ButtonHelper.EButtonState.Normal);
        }
    }

    private void OnOkBtnClick()
    {
        //提交昵称
        C2G_CreateRole info = new C2G_CreateRole();
        info.RoleName = NameInput.text;
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2G_CreateRole, info);
    }

    private void OnCreateRoleCallback(G2C_CreateRole data)
    {
        //不是正常返回消息，昵称不可用
        if (data.Error != ErrorCode.ERR_Success)
        {
            Tips.GetComponent<TextMeshProUGUI>().text = "***昵称不可用,请重新输入***";
            Tips.SetActive(true);
            Log.NetError("创建角色失败，错误码：{0}，错误信息：{1}", data.Error, data.Message);
            return;
        }

        Log.Net("创建角色成功");

        // Success does not close the panel; closing waits for the set-country callback.
        MgrSingleton<DataMgr>.Instance.InitPlayerData(data.roleInfo);
    }

    void OnSetCountryCallback(L2C_SetCountry data)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.SetCountryPanel);

        Close();
    }
}
