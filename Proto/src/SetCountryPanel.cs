/*
 * When OK is clicked, reads the selected toggle and sends its code through the Gate, then records
 * it in DataMgr's player data. It then closes itself and loads the Hall scene without waiting for
 * a reply.
 */
using Proto;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 创角后选择国家（由 L2C_SetCountry 打开）。国家码为所选开关在 Countries 下的序号+1；
/// 确定后发送 C2L_SetCountry，然后和已有角色的登录一样进入大厅。
/// </summary>
public class SetCountryPanel : BaseUI
{
    private ToggleGroup Countries;
    private ButtonHelper OkBtn;

    private void Awake()
    {
        Countries = transform.Find("Main/Window/Countries").GetComponent<ToggleGroup>();
        OkBtn = transform.Find("Main/Window/OKBtn").GetComponent<ButtonHelper>();
        OkBtn.SetNormalClickCallback(OnOkBtnClick);
    }

    private void OnDestroy()
    {
        OkBtn.ClearClickCallback();
        Countries = null;
        OkBtn = null;
    }

    private void OnOkBtnClick(object[] obj)
    {
        // With no toggle on, only a prompt is shown and the panel stays open.
        Toggle country = Countries.GetFirstActiveToggle();
        if (country == null)
        {
            MgrSingleton<UIMgr>.Instance.PopLine("请选择国家");
            return;
        }

        C2L_SetCountry info = new C2L_SetCountry();
        // The sibling index counts every child of the toggle's parent, so the third child gives
        // code 3.
        info.Code = country.transform.GetSiblingIndex() + 1;
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_SetCountry, info);
        MgrSingleton<DataMgr>.Instance.PlayerData.Country = info.Code;

        Log.Info("已选择国家[{0}]，将进入大厅场景", info.Code);
        Close();
        MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Hall);
    }
}
