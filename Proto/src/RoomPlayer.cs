/*
 * One slot in a room's team display, showing either an empty invite slot or a member's name,
 * rating, tags and a skin model. Awake caches child references by fixed paths and builds a
 * three-entry popup (details, hand over leader, kick). SetInfo fills or clears the slot and swaps
 * the single click listener on PlayerBtn. The popup handlers read RoleData, which SetInfo keeps in
 * step with the shown member. SetBtnState lets the owner switch clicking on or off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RoomPlayer : MonoBehaviour
{
    private Button PlayerBtn;
    private GameObject Invite;
    private GameObject Have;
    private GameObject IdentityTag;
    private GameObject SelfTag;
    private GameObject LeaderFlag;
    private GameObject PlayerHead;
    private Image HeadFrame;
    private Image HeadIcon;
    private Text NameText;
    private Text RankText;
    private Transform ModelRoot;
    private GameObject Model;
    private BtnGroup PlayerBtnGroup;

    /// <summary>
    /// Null while the slot is empty. The popup handlers dereference it, and the popup is opened
    /// only by OtherPlayer, which SetInfo attaches only after setting this field.
    /// </summary>
    private Proto.RoleInfo RoleData;

    private void Awake()
    {
        PlayerBtn = transform.Find("PlayerBtn").GetComponent<Button>();
        Invite = PlayerBtn.transform.Find("Invite").gameObject;
        Have = PlayerBtn.transform.Find("Have").gameObject;
        IdentityTag = transform.Find("IdentityTag").gameObject;
        SelfTag = IdentityTag.transform.Find("Self").gameObject;
        LeaderFlag = transform.Find("LeaderFlag").gameObject;
        PlayerHead = transform.Find("PlayerHead").gameObject;
        HeadFrame = PlayerHead.transform.Find("HeadFrame").GetComponent<Image>();
        HeadIcon = PlayerHead.transform.Find("HeadIcon").GetComponent<Image>();
        NameText = transform.Find("NameText").GetComponent<Text>();
        RankText = transform.Find("RankText").GetComponent<Text>();
        ModelRoot = transform.Find("ModelRoot");
        PlayerBtnGroup = transform.Find("BtnGroup").GetComponent<BtnGroup>();

        // Each entry pairs a label with the handler run for it. All three act on whichever member
        // RoleData holds when clicked.
        List<BtnGroupData> list = new List<BtnGroupData>();
        list.Add(new BtnGroupData("玩家信息", OnPlayerDetailClick));
        list.Add(new BtnGroupData("移交房主", OnGiveLeaderClick));
        list.Add(new BtnGroupData("请离玩家", OnPlayerKickClick));
        PlayerBtnGroup.Init(list, true);
    }

    private void OnDisable()
    {
        // Clearing here keeps listeners from stacking when the slot is disabled and then filled
        // again.
        PlayerBtn.onClick.RemoveAllListeners();
        PlayerBtnGroup.Close();
    }

    public void SetInfo(Proto.TeamMemberInfo info)
    {
        // 直接取消 设置，物体已经隐藏
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        // Removing before adding leaves exactly one of InvitePlayer, OtherPlayer or SelfPlayer
        // attached after each call.
        PlayerBtn.onClick.RemoveAllListeners();
        PlayerBtnGroup.Close();

        if (info == null || info.roleInfo == null)
        {
            RoleData = null;

            // The whole button is hidden here, so the Invite and Have children are not toggled in
            // this branch.
            PlayerBtn.gameObject.SetActive(false);
            IdentityTag.SetActive(false);
            LeaderFlag.SetActive(false);
            PlayerHead.gameObject.SetActive(false);
            NameText.text = "";
            RankText.text = "";
            ModelRoot.gameObject.SetActive(false);
            if (Model != null)
            {
                GameObject.Destroy(Model);
                Model = null;
            }

            PlayerBtn.onClick.AddListener(InvitePlayer);
            return;
        }

        RoleData = info.roleInfo;

        PlayerBtn.gameObject.SetActive(true);
        Invite.SetActive(false);
        Have.SetActive(true);
        IdentityTag.SetActive(true);
        // The self tag shows when the member is the local player. The leader flag shows when the
        // member's id matches the room team's LeaderId.
        SelfTag.SetActive(RoleData.RoleId == DataMgr.Instance.PlayerData.RoleId);
        LeaderFlag.SetActive(RoleData.RoleId == DataMgr.Instance.RoomData.Team.LeaderId);
        PlayerHead.gameObject.SetActive(true);
        NameText.text = RoleData.RoleName;
        RankText.text = $"排位({RoleData.Rating})";
        ModelRoot.gameObject.SetActive(true);
        // Children are removed from the last index down with DestroyImmediate, which removes them
        // at once, so childCount and the indexes stay valid. For example, with 2 children it
        // destroys GetChild(1) and then GetChild(0). Destroy would be deferred and leave the old
        // model beside the new one.
        for (int i = ModelRoot.childCount; i > 0; i--)
        {
            GameObject.DestroyImmediate(ModelRoot.GetChild(i - 1).gameObject);
        }

        Model = null;
        // A skin of 0 or below leaves the slot without a model. Otherwise Model is assigned only
        // when the async load calls back.
        if (info.CurrentSkin > 0)
        {
            ResMgr.Instance.LoadAssetAsync<GameObject>("spine.hero", $"Assets/Spine/Hero/hero_{info.CurrentSkin}.prefab", obj =>
            {
                Model = Instantiate(obj, ModelRoot);
                Model.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                Model.transform.localScale = Vector3.one;
                // The model is used only for display: its GameHeroBase is removed, and it is
                // placed at the anchor origin at unit scale.
                Destroy(Model.GetComponent<GameHeroBase>());
                Model.GetComponent<SpineHelper>().PlayHeroState(SpineHelper.EHeroState.Standby, true);
            });
        }

        bool isSelf = info.roleInfo.RoleId == DataMgr.Instance.PlayerData.RoleId;
        if (isSelf == false)
        {
            PlayerBtn.onClick.AddListener(OtherPlayer);
            return;
        }
        PlayerBtn.onClick.AddListener(SelfPlayer);
    }

    /// <summary>
    /// 显示玩家详细信息
    /// </summary>
    private void OnPlayerDetailClick()
    {
        Log.Info("显示玩家 [{0}] 信息", RoleData.RoleName);
    }

    /// <summary>
    /// 移交房主
    /// </summary>
    private void OnGiveLeaderClick()
    {
        Log.Info("将房主权限移交给玩家 [{0}]", RoleData.RoleName);
    }

    /// <summary>
    /// 请离玩家
    /// </summary>
    private void OnPlayerKickClick()
    {
        Log.Info("将玩家踢出房间 [{0}]", RoleData.RoleName);
        Proto.C2L_TeamKickMember buff = new Proto.C2L_TeamKickMember();
        buff.RoleId = RoleData.RoleId;
        // The kick request carries only the target's role id.
        NetMgr.Instance.GateSend(Proto.OuterMessage.C2L_TeamKickMember, buff);
    }

    private void InvitePlayer()
    {
    }

    private void OtherPlayer()
    {
        PlayerBtnGroup.gameObject.SetActive(true);
    }

    private void SelfPlayer()
    {
    }

    public void SetBtnState(bool isOpen)
    {
        if (!isOpen)
        {
            // Closing the popup when clicks are turned off keeps it from lingering. Turning clicks
            // back on does not reopen it.
            PlayerBtnGroup.gameObject.SetActive(false);
        }
        PlayerBtn.enabled = isOpen;
    }
}
