/*
 * Fills one player slot. SetInfo shows a player's name and marks the local player, SetBossInfo
 * shows a boss name from its skin config, and SetState toggles the attack and defence markers.
 * Child objects are looked up lazily on first use and then cached in fields.
 */
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayerItem : MonoBehaviour
{
    private GameObject Self;
    private Image HeadIcon;
    private Text Name;
    private GameObject AttState;
    private GameObject DefState;
    private Button Btn;

    private PlayerInfo Info = null;

    public void SetInfo(PlayerInfo info)
    {
        Info = info;
        // Info is stored before the null check, so after a null call the slot is hidden and
        // GetInfo returns null.
        if (info == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        if (Self == null) Self = transform.Find("Self").gameObject;
        // The Self marker is shown only when this slot's RoleId equals the local player's RoleId.
        Self.SetActive(info.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId);
        if (HeadIcon == null) HeadIcon = transform.Find("HeadFrame/HeadIcon").GetComponent<Image>();
        if (Name == null) Name = transform.Find("NameFrame/Name").GetComponent<Text>();
        Name.text = TextUtility.GetSimpleString(info.RoleInfo.RoleName, 8);
    }

    public void SetBossInfo(HeroSkinConfig config)
    {
        // Boss slots hold no PlayerInfo, so GetInfo returns null after this call.
        Info = null;
        gameObject.SetActive(true);
        if (Self == null) Self = transform.Find("Self").gameObject;
        Self.SetActive(false);

        if (HeadIcon == null) HeadIcon = transform.Find("HeadFrame/HeadIcon").GetComponent<Image>();
        if (Name == null) Name = transform.Find("NameFrame/Name").GetComponent<Text>();

        Name.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.Name);
    }

    public PlayerInfo GetInfo()
    {
        return Info;
    }

    public void SetSimple(bool isSimple)
    {
        transform.Find("NameFrame")?.gameObject.SetActive(!isSimple);
    }

    public void SetState(int state)
    {
        if (AttState == null)
        {
            AttState = transform.Find("State/Att").gameObject;
            DefState = transform.Find("State/Def").gameObject;
        }
        // State 1 shows attack and state 0 shows defence; any other value hides both markers.
        AttState.SetActive(state == 1);
        DefState.SetActive(state == 0);
    }

    void OnClick()
    { 
    }
}
