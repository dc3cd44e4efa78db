/*
 * Popup describing one hero skill. SetInfo looks up the skill config, fills the name and
 * description, starts an async icon load, then places the frame at a canvas point supplied by
 * UIMgr. The frame is shifted by half its size toward its parent's origin so it opens inward from
 * that point. The window closes on its own button or on Esc, both registered on enable and removed
 * on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameHeroWindow : BaseUI
{
    private Transform Frame;
    private Text Name;
    private Image IconFrame;
    private Image Icon;
    private Text Desc;
    private Button CloseBtn;
    private int SkillID;
    private void Awake()
    {
        Frame = transform.Find("Frame");
        Name = Frame.Find("Name").GetComponent<Text>();
        IconFrame = Frame.Find("IconFrame").GetComponent<Image>();
        Icon = IconFrame.transform.Find("Icon").GetComponent<Image>();
        Desc = Frame.Find("Desc").GetComponent<Text>();
        CloseBtn = GetComponent<Button>();
    }

    private void OnEnable()
    {
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    public void SetInfo(int skillID)
    {
        SkillID = skillID;
        Proto.SkillConfig config = MgrSingleton<ConfigMgr>.Instance.GetHeroSkillConfig(SkillID);
        if (config == null)
        {
            // A missing config logs the error and closes at once, leaving the text fields as they
            // were.
            Log.Error("未找到技能配置:" + SkillID.ToString());
            Close();
            return;
        }
        Name.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.Name);
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite/Icon/SkillIcon/skill_icon_{0}.png", SkillID), delegate (Sprite s) 
        {
            Icon.sprite = s;
            Icon.color = Color.white;
        });
        Desc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.Description);
        // The layout is rebuilt before sizeDelta is read, so the offsets below use the size that
        // fits the new name and description text.
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)Frame);
        Frame.localPosition = MgrSingleton<UIMgr>.Instance.GetPosOnCanvas();
        Vector2 sizeDelta = Frame.GetComponent<RectTransform>().sizeDelta;
        // Each axis moves half the frame size toward the origin. For example, the point (400, 200)
        // with size (300, 100) becomes (250, 150), so the frame sits left of and below the point.
        if (Frame.localPosition.x > 0f)
        {
            Frame.localPosition += Vector3.left * sizeDelta.x / 2f;
        }
        else
        {
            Frame.localPosition += Vector3.right * sizeDelta.x / 2f;
        }
        if (Frame.localPosition.y < 0f)
        {
            Frame.localPosition += Vector3.up * sizeDelta.y / 2f;
        }
        else
        {
            Frame.localPosition += Vector3.down * sizeDelta.y / 2f;
        }
    }
}
