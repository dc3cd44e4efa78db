/*
 * Displays one hero or boss as a Spine model instantiated under this transform from a prefab that
 * loads asynchronously, mirrored when placed on the left. SetInfo and SetBossInfo each destroy the
 * current model, bump LoadToken and start a load. The load's callback proceeds only if its token
 * is still the latest. Hero models also get a click action that opens the skill window for the
 * hero's first skill. SetTemp stores a pending HP change that PopHP later shows as a floating
 * number for one second.
 */
using System.Collections;
using System.Collections.Generic;
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class GameHeroItem : MonoBehaviour
{
    private Button SkillBtn;
    private Transform Interactive;
    private Transform RootNode;
    private PlayerInfo Player;
    private HeroConfig HeroConfig;
    private HeroSkinConfig SkinConfig;
    private GameObject Model;
    private int TempValue;
    private bool IsRight;
    private GameHeroItem TargetItem;
    private int AttackStep;
    private int LeisureRule;
    private int LeisureStep;
    private Coroutine AttackLive;
    private bool isBoss;
    private int LoadToken;
    private void Awake()
    {
        SkillBtn = transform.Find("SkillBtn").GetComponent<Button>();
        Interactive = transform.Find("Interactive");
    }

    private void OnDestroy()
    {
        SkillBtn = null;
        Interactive = null;
        Player = null;
        SkinConfig = null;
        Model = null;
        TempValue = 0;
        AttackStep = 0;
        LeisureRule = 0;
        LeisureStep = 0;
    }

    /// <summary>
    /// 设置英雄
    /// </summary>
    public void SetInfo(PlayerInfo player, bool isRight = true, bool isBattle = false)
    {
        // Each call captures a fresh token, and callbacks compare it with LoadToken. For example,
        // SetInfo gets token 1 and then SetBossInfo gets token 2. If the hero prefab arrives last,
        // 1 != 2 and it is dropped, so only the newest request creates a model.
        int token = ++LoadToken;
        if (Model != null)
        {
            Destroy(Model);
        }
        isBoss = false;
        SkillBtn?.gameObject.SetActive(!isBattle);
        
        Player = player;
        // A null player or skin id 0 leaves the slot empty. The old model is already destroyed,
        // and the bumped token makes any pending load discard its result.
        if (Player == null || Player.SkinId == 0)
        {
            return;
        }
        IsRight = isRight;
        HeroConfig = MgrSingleton<ConfigMgr>.Instance.GetHeroConfigBySkinID(Player.SkinId);
        SkinConfig = MgrSingleton<ConfigMgr>.Instance.GetHeroSkinConfig(Player.SkinId);
        if (SkinConfig == null)
        {
            return;
        }
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("spine.hero", string.Format("Assets/Spine/Hero/hero_{0}.prefab", Player.SkinId), delegate (GameObject go)
        {
            if (token != LoadToken)
            {
                return;
            }
            if (go == null)
            {
                Log.Error("无法加载[{0}]", Player.SkinId);
                return;
            }
            Model = Instantiate(go, transform);
            Model.SetActive(true);
            Model.name = Model.name.Replace("(Clone)", "");
            Model.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            // A negative x scale mirrors the model, so an item that is not on the right faces the
            // other way.
            Model.transform.localScale = IsRight ? Vector3.one : new Vector3(-1f, 1f, 1f);
            // Under a Canvas later siblings draw on top, so moving the model first keeps it behind
            // the item's other children, such as the skill button.
            Model.transform.SetAsFirstSibling();
            Model.GetComponent<GameHeroBase>().SetInfo(player, isRight);
            Model.GetComponent<GameHeroBase>().Appear();
            Model.GetComponent<SpineHelper>().SetClickAction(delegate (object[] objs)
            {
                // A hero whose SkillId array is empty opens nothing on click. Otherwise only the
                // first skill is shown.
                if (HeroConfig.SkillId.Length > 0)
                {
                    MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameHeroWindow, delegate (GameObject o)
                    {
                        o.GetComponent<GameHeroWindow>().SetInfo(HeroConfig.SkillId[0]);
                    });
                }
            });
        });
    }

    public void SetBossInfo(HeroSkinConfig config, Color color, bool isRight = true)
    {
        // Shares LoadToken with SetInfo, so a boss request also cancels a pending hero load, and
        // the reverse holds too.
        int token = ++LoadToken;
        if (Model != null)
        {
            Destroy(Model);
        }
        isBoss = true;
        SkillBtn?.gameObject.SetActive(false);
        SkinConfig = config;
        if (SkinConfig == null)
        {
            return;
        }
        IsRight = isRight;
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("spine.boss", string.Format("Assets/Spine/Boss/boss_{0}.prefab", SkinConfig.Id), delegate (GameObject go)
        {
            if (token != LoadToken)
            {
                return;
            }
            if (go == null)
            {
                Log.Error("无法加载[{0}]", config.Id);
                return;
            }
            Model = Instantiate(go, transform);
            Model.SetActive(true);
            Model.name = Model.name.Replace("(Clone)", "");
            Model.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            Model.transform.localScale = IsRight ? Vector3.one : new Vector3(-1f, 1f, 1f);
            Model.transform.SetAsFirstSibling();
            Model.GetComponent<GameBossBase>().SetInfo(config, isRight);
            // Tints the boss skeleton with the caller's colour.
            Model.GetComponent<GameBossBase>().Ske.color = color;
        });
    }

    public PlayerInfo GetInfo()
    {
        return Player;
    }

    public Transform GetInteractive()
    {
        return Interactive;
    }

    public Transform GetRootNode()
    {
        return RootNode;
    }

    /// <summary>
    /// The value stays until the next SetTemp, and PopHP may show it any number of times. A value
    /// of 0 suppresses the popup.
    /// </summary>
    public void SetTemp(int tempValue)
    {
        TempValue = tempValue;
    }

    public void PopHP()
    {
        if (TempValue == 0)
        {
            return;
        }
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("ui.prefab", "Assets/UI/Prefab/Game/GamePopHP.prefab", delegate (GameObject o)
        {
            GameObject go = Instantiate(o, base.transform);
            // Only positive values get an explicit "+". Negative values already carry "-" from
            // formatting, so 5 becomes "+5" and -3 becomes "-3".
            go.transform.GetComponentInChildren<Text>().text = string.Format("{0}{1}", TempValue > 0 ? "+" : "", TempValue);
            go.transform.GetComponentInChildren<Text>().color = TempValue > 0 ? ColorUtility.COLOR_HP_ADD : ColorUtility.COLOR_HP_SUB;
            go.transform.localPosition = Vector3.up * 300f;
            go.transform.localScale = Vector3.one;
            // The popup is a child of this item and the coroutine runs on it, so the popup also
            // goes away if the item is destroyed first.
            StartCoroutine(RunPopHP(go));
        });
    }

    private IEnumerator RunPopHP(GameObject go)
    {
        yield return new WaitForSeconds(1f);
        Destroy(go);
    }

    /// <summary>
    /// Call only after a model has loaded, because Model stays null until the first load callback
    /// assigns it.
    /// </summary>
    public void ShowModel(bool isShow)
    {
        Model.SetActive(isShow);
    }

    public GameObject GetModel()
    {
        return Model;
    }
}
