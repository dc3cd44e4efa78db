/*
 * Shows a catalog of heroes and their skins. Each time the panel is enabled it asks the server for
 * the hero list, and it rebuilds the hero grid when the reply arrives. Clicking a hero fills in
 * its description and first skill, rebuilds the skin row and auto-clicks that hero's current skin.
 * Clicking a skin updates the ownership and equip state, the name, the background and the Spine
 * model. Equipping a skin sends a select request, and a successful reply triggers a fresh
 * hero-list request, so the whole view rebuilds with the same hero reselected through
 * CurrentHeroID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;
using Spine.Unity;
using Proto;

public class CatalogHeroPanel : BaseUI
{
    private Image Background;
    private Transform HeroContent;
    /// <summary>
    /// Template for hero entries, taken from the first child of HeroContent; each clone is tracked
    /// in HeroItemList.
    /// </summary>
    private GameObject HeroItem;
    private Transform SkinContent;
    /// <summary>
    /// Template for skin entries; it is hidden in Awake, and each clone is activated when the skin
    /// row is built.
    /// </summary>
    private GameObject SkinItem;
    private TextMeshProUGUI DetailDesc;
    private Image SkillIcon;
    private TextMeshProUGUI SkillName;
    private TextMeshProUGUI SkillDesc;
    private Transform Name;
    private Transform Model;
    private GameObject HasState;
    private GameObject Equiped;
    private ButtonHelper EquipBtn;
    private Button CloseBtn;

    /// <summary>
    /// Transform of the highlighted hero item. OnHeroItemClick compares it by reference to ignore
    /// repeat clicks, and each list rebuild resets it to null.
    /// </summary>
    private Transform SelectHero;
    /// <summary>
    /// This is not reset on a list rebuild, so after a refresh the same hero is clicked again; 0
    /// means no hero has been chosen yet.
    /// </summary>
    private int CurrentHeroID;
    /// <summary>
    /// Also checked by the model load callback, which discards a model that finishes loading after
    /// another skin was picked.
    /// </summary>
    private Transform SelectSkin;
    private GameObject SelectHeroModel;

    private List<GameObject> HeroItemList = new();
    private List<GameObject> SkinItemList = new();

    /// <summary>
    /// Latest server hero list. OnHeroItemClick reads it, so hero clicks rely on at least one
    /// OnHeroListCallback having run.
    /// </summary>
    private L2C_HeroList HeroListData;
    /// <summary>
    /// Grayscale material applied to the icons of heroes and skins the player does not own.
    /// </summary>
    private Material GrayMat;

    private void Awake()
    {
        Background = transform.Find("Main/Background").GetComponent<Image>();
        HeroContent = transform.Find("Main/Hero/View/Content");
        HeroItem = HeroContent.GetChild(0).gameObject;
        SkinContent = transform.Find("Main/Skin/View/Content");
        SkinItem = SkinContent.GetChild(0).gameObject;
        SkinItem.SetActive(false);
        DetailDesc = transform.Find("Main/Detail/Desc").GetComponent<TextMeshProUGUI>();
        SkillIcon = transform.Find("Main/Skill/Info/Icon").GetComponent<Image>();
        SkillName = transform.Find("Main/Skill/Info/Name").GetComponent<TextMeshProUGUI>();
        SkillDesc = transform.Find("Main/Skill/Info/Desc").GetComponent<TextMeshProUGUI>();
        Name = transform.Find("Main/Name");
        Model = transform.Find("Main/Model");
        HasState = transform.Find("Main/HasState").gameObject;
        Equiped = transform.Find("Main/Equiped").gameObject;
        EquipBtn = transform.Find("Main/EquipBtn").GetComponent<ButtonHelper>();
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
        // The material loads asynchronously, so GrayMat stays null until this callback runs.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Material>("ui.material", "Assets/UI/Material/UIMat/UIGray.mat", mat =>
        {
            GrayMat = mat;
        });
    }

    private void OnEnable()
    {
        // These subscriptions are removed in OnDisable, so network replies only reach the panel
        // while it is enabled.
        MgrSingleton<NetMgr>.Instance.L2C_HeroList_Callback += OnHeroListCallback;
        MgrSingleton<NetMgr>.Instance.L2C_SelectSkin_Callback += OnSelectSkinCallback;
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);

        // The list is requested on every enable; the hero grid is only built once the reply
        // reaches OnHeroListCallback.
        var msg = new C2L_HeroList();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_HeroList, msg);
    }

    private void OnDisable()
    {
        MgrSingleton<NetMgr>.Instance.L2C_HeroList_Callback -= OnHeroListCallback;
        MgrSingleton<NetMgr>.Instance.L2C_SelectSkin_Callback -= OnSelectSkinCallback;
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnHeroListCallback(L2C_HeroList data)
    {
        SelectHero = null;
        SelectSkin = null;
        if (SelectHeroModel != null)
        {
            DestroyImmediate(SelectHeroModel);
        }
        SelectHeroModel = null;
        HeroListData = data;
        // Clones from the previous reply are destroyed and forgotten before rebuilding.
        for (var i = 0; i < HeroItemList.Count; ++i)
        {
            Destroy(HeroItemList[i]);
        }
        HeroItemList.Clear();
        // Configs are sorted by Id so an index into heroConfList matches the same index in
        // HeroItemList, which the reselection below relies on.
        var heroConfList = MgrSingleton<ConfigMgr>.Instance.GetAllHeroConfig().Values.OrderBy(x => x.Id).ToList();
        for (var i = 0; i < heroConfList.Count; ++i)
        {
            // A per-iteration copy, so each async icon callback targets its own item instead of
            // the loop's final value.
            var index = i;
            // A hero counts as owned if any entry in the server list has its HeroId.
            var hasHero = HeroListData.Heros.Count(x => x.HeroId == heroConfList[index].Id) > 0;
            var go = Instantiate(HeroItem, HeroContent);
            HeroItemList.Add(go);
            HeroItemList[index].SetActive(true);
            HeroItemList[index].transform.Find("Icon").GetComponent<Image>();
            // If the icon loads, it is grayed out for unowned heroes; if the load fails, the image
            // is made transparent.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Hero/hero_icon_{heroConfList[index].Id}.png", sp =>
            {
                if (sp != null)
                {
                    HeroItemList[index].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                    HeroItemList[index].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    HeroItemList[index].transform.Find("Icon").GetComponent<Image>().material = hasHero ? null : GrayMat;
                    return;
                }
                HeroItemList[index].transform.Find("Icon").GetComponent<Image>().color = Color.clear;
                Log.Error("加载英雄Icon图片失败: " + heroConfList[index].Id);
            });
            HeroItemList[index].transform.Find("Lock").gameObject.SetActive(!hasHero);
            HeroItemList[index].transform.Find("Select").gameObject.SetActive(false);
            // ButtonHelper hands the transform, the config and the ownership flag to
            // OnHeroItemClick as an object array, in this order.
            HeroItemList[index].GetComponent<ButtonHelper>().SetNormalClickCallback(OnHeroItemClick, HeroItemList[index].transform, heroConfList[index], hasHero);
        }

        // Auto-click to fill the panel. With no prior choice the first hero is used; otherwise the
        // stored hero is used. Because SelectHero was cleared above, that click is not ignored as
        // a repeat.
        if (CurrentHeroID == 0) 
        {
            HeroItemList[0].GetComponent<Button>().onClick.Invoke();
        }
        else
        {
            var index = heroConfList.FindIndex(x => x.Id == CurrentHeroID);
            HeroItemList[index].GetComponent<Button>().onClick.Invoke();
        }
    }

    /// <summary>
    /// On error it only logs, and the current view stays as it is. On success the hero list is
    /// re-requested so the equip markers refresh.
    /// </summary>
    private void OnSelectSkinCallback(L2C_SelectSkin data)
    {
        if (data.Error != 0)
        {
            Log.NetError("L2C_SelectSkin Error: [{0}] {1}", data.Error, data.Message);
            return;
        }

        var msg = new C2L_HeroList();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_HeroList, msg);
    }

    // 点击英雄
    private void OnHeroItemClick(object[] paras)
    {
        var heroTransform = paras[0] as Transform;
        var conf = (HeroConfig)paras[1];
        var hasHero = (bool)paras[2];

        // Clicking the already selected hero does nothing.
        if (SelectHero == heroTransform)
        {
            return;
        }
        if (SelectHero != null)
        {
            SelectHero.Find("Select").gameObject.SetActive(false);
        }
        SelectHero = heroTransform;
        CurrentHeroID = conf.Id;
        SelectHero.Find("Select").gameObject.SetActive(true);

        DetailDesc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(conf.Desc);
        // Only the hero's first skill is shown.
        var skillConfig = MgrSingleton<ConfigMgr>.Instance.GetHeroSkillConfig(conf.SkillId[0]);
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Skill/skill_icon_{skillConfig.Id}.png", sp =>
        {
            if (sp != null)
            {
                SkillIcon.sprite = sp;
                SkillIcon.color = Color.white;
                return;
            }
            Log.Error("加载英雄技能图标[{0}]失败", skillConfig.Id);
        });
        SkillName.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(skillConfig.Name);
        SkillDesc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(skillConfig.Description);

        // The skin row is rebuilt from scratch for every hero selection.
        for (int i = 0; i < SkinItemList.Count; ++i)
        {
            Destroy(SkinItemList[i]);
        }
        SkinItemList.Clear();

        SelectSkin = null;
        var skinIdList = MgrSingleton<ConfigMgr>.Instance.GetHeroSkinListByHeroID(conf.Id);
        skinIdList.Sort();
        // Null when the player lacks the hero; in that case no skin counts as owned or current.
        var heroData = HeroListData.Heros.Find(x => x.HeroId == conf.Id);

        for (int i = 0; i < skinIdList.Count; ++i)
        {
            var index = i;
            var skinConfig = MgrSingleton<ConfigMgr>.Instance.GetHeroSkinConfig(skinIdList[index]);
            var hasSkin = heroData != null && heroData.HeroSkins.Contains(skinIdList[index]);
            var isCurrent = heroData != null && heroData.CurrentSkin == skinIdList[index];
            var go = Instantiate(SkinItem, SkinContent);
            SkinItemList.Add(go);
            SkinItemList[index].SetActive(true);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Hero/hero_skin_{skinIdList[index]}.png", sp =>
            {
                // The item may have been destroyed by a later hero click before the sprite
                // arrived; Unity's null check catches destroyed objects.
                if (go == null)
                {
                    return;
                }
                if (sp != null)
                {
                    go.transform.Find("Icon").GetComponent<Image>().sprite = sp;
                    go.transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    go.transform.Find("Icon").GetComponent<Image>().material = hasSkin ? null : GrayMat;
                    return;
                }
                go.transform.Find("Icon").GetComponent<Image>().color = Color.clear;
                Log.Error("加载英雄皮肤Icon图片失败: " + skinIdList[index]);
            });
            SkinItemList[index].transform.Find("Equip").gameObject.SetActive(isCurrent);
            SkinItemList[index].transform.Find("Lock").gameObject.SetActive(!hasSkin);
            SkinItemList[index].transform.Find("Name").GetComponent<TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(skinConfig.Name);
            // The current skin's name is drawn in a different color from the others.
            SkinItemList[index].transform.Find("Name").GetComponent<TextMeshProUGUI>().color = isCurrent ? "D9EAFF".StringToColor() : "727A9E".StringToColor();
            // Arguments reach OnSkinItemClick as transform, config, hasSkin, isCurrent and
            // hasHero, in that order.
            SkinItemList[index].GetComponent<ButtonHelper>().SetNormalClickCallback(OnSkinItemClick, SkinItemList[index].transform, skinConfig, hasSkin, isCurrent, hasHero);
        }

        // Picks the current skin, or falls back to the first skin if the hero is not owned or its
        // skin is not listed. Example: skins sorted as 101, 102, 103 with current 102 gives idx 1.
        var idx = heroData == null ? -1 : skinIdList.FindIndex(x => x == heroData.CurrentSkin);
        if (idx < 0)
        {
            idx = 0;
        }
        if (SkinItemList.Count > 0)
        {
            SkinItemList[idx].GetComponent<Button>().onClick.Invoke();
        }
    }

    // 点击皮肤
    private void OnSkinItemClick(object[] paras)
    {
        // No repeat guard exists here, so clicking the selected skin again reloads its background
        // and model.
        var skinTransform = paras[0] as Transform;
        var conf = (HeroSkinConfig)paras[1];
        var hasSkin = (bool)paras[2];
        var isCurrent = (bool)paras[3];
        var hasHero = (bool)paras[4];

        if (SelectSkin != null)
        {
            SelectSkin.Find("Select").gameObject.SetActive(false);
        }
        SelectSkin = skinTransform;
        SelectSkin.Find("Select").gameObject.SetActive(true);

        // Owned skin and owned hero: show the equip button unless the skin is already current.
        // Owned skin without the hero: owned label only. Unowned skin: unowned label only.
        if (hasSkin)
        {
            if (hasHero)
            {
                HasState.SetActive(false);
                if (isCurrent)
                {
                    Equiped.SetActive(true);
                    EquipBtn.gameObject.SetActive(false);
                }
                else
                {
                    Equiped.SetActive(false);
                    EquipBtn.gameObject.SetActive(true);
                    // The skin id becomes paras[0] in OnEquipBtnClick.
                    EquipBtn.SetNormalClickCallback(OnEquipBtnClick, conf.Id);
                }
            }
            else
            {
                HasState.SetActive(true);
                HasState.GetComponent<TextMeshProUGUI>().text = "<color=#D9EAFF>已拥有</color>";
                Equiped.SetActive(false);
                EquipBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            HasState.SetActive(true);
            HasState.GetComponent<TextMeshProUGUI>().text = "<color=#76EDEF>未拥有</color>";
            Equiped.SetActive(false);
            EquipBtn.gameObject.SetActive(false);
        }

        // 设置英雄名称
        Name.Find("Text").GetComponent<TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(conf.Name);
        // Forces the layout to resize around the new name text right away rather than on the next
        // layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Name as RectTransform);

        // 设置背景
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Hero/hero_img_{conf.Id}.png", bg =>
        {
            if (bg != null)
            {
                Background.sprite = bg;
                Background.color = Color.white;
                return;
            }
            Background.color = Color.black;
            Log.Error("加载英雄背景[{0}]失败", conf.Id);
        });

        // 设置立绘
        if (Model.childCount > 0)
        {
            Destroy(Model.GetChild(0).gameObject);
        }
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("spine.hero", $"Assets/Spine/Hero/hero_{conf.Id}.prefab", (go) =>
        {
            if (go == null)
            {
                Log.Error("无法加载[{0}]", conf.Id);
                return;
            }
            // A newer skin was selected while this model loaded, so this result is dropped.
            if (SelectSkin != skinTransform)
            {
                return;
            }
            // All children are cleared, not just the first, because Destroy is deferred and
            // earlier models may still be present.
            for (var i = Model.childCount - 1; i >= 0; --i)
            {
                Destroy(Model.GetChild(i).gameObject);
            }
            var model = Instantiate(go, Model);
            model.SetActive(true);
            model.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            // The new model is put into its standby state through GameHeroBase.
            model.GetComponent<GameHeroBase>().Standby();
        });
    }

    // 点击装备
    private void OnEquipBtnClick(object[] paras)
    {
        // The view is only updated once OnSelectSkinCallback receives the reply and re-requests
        // the hero list.
        var msg = new C2L_SelectSkin();
        msg.SkinId = (int)paras[0];
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_SelectSkin, msg);
    }
}
