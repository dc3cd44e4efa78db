/*
 * Shows one monster slot in a fight. SetInfo fills the icon, level and score labels and loads a
 * Spine prefab asynchronously, reusing the existing model when the ConfigId matches. LoadToken
 * guards the model load so that only the latest SetInfo call instantiates a model. SetScore then
 * updates the score and pops a short-lived floating number for the difference, while SetDeath and
 * ShowModel hide or show the model. Model is only set once the async load completes, so ShowModel
 * must not be called before then.
 */
using System;
using BigInteger = System.Numerics.BigInteger;
using System.Collections;
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameMonsterItem : MonoBehaviour
{
    private Transform InfoPart;
    private Image Icon;
    private TextMeshProUGUI Level;
    private TextMeshProUGUI Score;
    private Transform Interactive;
    private Transform RootNode;

    private MonsterInfo Info;
    private UnitConfig Config;
    private CheatDetail CheatData = null;
    
    /// <summary>
    /// Last score shown. SetScore subtracts it from the new score to get the popup value.
    /// </summary>
    private BigInteger CurScore = 1;

    private GameObject Model;
    private bool IsRight;
    /// <summary>
    /// Each SetInfo call increments this. A load callback whose captured token no longer matches
    /// has been superseded and exits.
    /// </summary>
    private int LoadToken;

    private GameMonsterItem TargetItem;
    private Coroutine AttackLive = null;
    private int AttackStep;

    private void Awake()
    {
        // Children are looked up by name, so the prefab must contain Info with Icon, Level and
        // Score, plus Interactive and RootNode. If Info is missing, the chained Find calls throw.
        InfoPart = transform.Find("Info");
        Icon = InfoPart.Find("Icon").GetComponent<Image>();
        
        Level = InfoPart.Find("Level").GetComponent<TextMeshProUGUI>();
        Score = InfoPart.Find("Score").GetComponent<TextMeshProUGUI>();
        Interactive = transform.Find("Interactive");
        RootNode = transform.Find("RootNode");
    }

    private void OnDestroy()
    {
        Level = null;
        Score = null;
        Interactive = null;
        
        Info = null;
        Config = null;
        Model = null;
        AttackStep = 0;
    }

    public void SetInfo(MonsterInfo info, bool isRight = true)
    {
        // The token is taken before any early return, so even a call with null info invalidates a
        // model load still pending from an earlier call.
        int token = ++LoadToken;
        //如果节点上已经有了模型，并且和要赋值的模型不一致，则销毁节点上原有的模型
        if (Model != null)
        {
            // Keep the current model only when it is shown (not left hidden by SetDeath) and both
            // infos exist and share a ConfigId; otherwise it is destroyed and loaded again.
            if (!Model.activeSelf || Model.GetComponent<GameMonsterBase>().Info == null || info == null ||
                Model.GetComponent<GameMonsterBase>().Info.ConfigId != info.ConfigId)
            {
                GameObject.Destroy(Model);
                Model = null;
            }
        }

        Info = info;
        // A null info, or a zero ConfigId or MonsterGuid, counts as an empty slot. Only the info
        // panel is hidden, and any model that survived the check above is left as it is.
        if (Info == null || info.ConfigId == 0 || info.MonsterGuid == 0)
        {
            InfoPart.gameObject.SetActive(false);
            return;
        }

        IsRight = isRight;
        InfoPart.gameObject.SetActive(true);
        Config = MgrSingleton<ConfigMgr>.Instance.GetUnitConfig(info.ConfigId);
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Monster/mo_icon_{0}.png", Config.ResId), sp =>
        {
            Icon.sprite = sp;
        });
        Level.text = "Lv." + Config.Level;
        // Info.Score is a decimal string, so values beyond the long range stay exact. A
        // non-numeric string makes Parse throw.
        CurScore = BigInteger.Parse(Info.Score);
        Score.text = StringHelper.NumberToString(CurScore, 2);

        //创建怪物模型
        if (Model == null)
        {
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("spine.monster", string.Format("Assets/Spine/Monster/monster_{0}.prefab", Config.ResId), go =>
            {
                // The callback captures isRight and info from this call, and the token check
                // guarantees they belong to the latest call.
                if (token != LoadToken)
                {
                    return;
                }
                if (go == null)
                {
                    Log.Error("无法加载[{0}]", Config.ResId);
                    return;
                }
                Model = Instantiate(go, transform);
                Model.SetActive(true);
                Model.name = Model.name.Replace("(Clone)", "");
                Model.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                // A negative x scale mirrors the model for the left-hand side.
                Model.transform.localScale = isRight ? Vector3.one : new Vector3(-1, 1, 1);
                // Index 1 places the model right after the first child, so it draws above that
                // child and below later siblings.
                Model.transform.SetSiblingIndex(1);
                Model.GetComponent<GameMonsterBase>().SetInfo(Info, isRight);
                // Lifts the info panel by the model's height so that it sits on top of the model.
                InfoPart.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Model.GetComponent<RectTransform>().rect.height);

                SetCheatInfo(info.CheatInfo);
            });
        }
        else
        {
            // The kept model already matches this ConfigId, so it is only shown again and given
            // the new cheat data. Its GameMonsterBase is not given the new info here.
            ShowModel(true);
            SetCheatInfo(info.CheatInfo);
        }
    }

    private void SetCheatInfo(CheatDetail data)
    {
        CheatData = data;
    }

    public MonsterInfo GetInfo()
    {
        return Info;
    }

    public Transform GetInteractive()
    {
        return Interactive;
    }

    public Transform GetRootNode()
    {
        return RootNode;
    }

    public void SetScore(BigInteger score)
    {
        // For example, CurScore 500 and score 320 give a cost of -180, popped as "-180". Going
        // from 320 to 400 gives +80, popped as "+80".
        var cost = score - CurScore;
        PopCost(cost);
        
        CurScore = score;
        Score.text = StringHelper.NumberToString(CurScore, 2);
    }

    //弹出伤害
    private void PopCost(BigInteger cost)
    {
        // An unchanged score pops nothing.
        if (cost == 0) return;
        //表现
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("ui.prefab", "Assets/UI/Prefab/Game/GamePopMonsterCost.prefab", o =>
        {
            o = Instantiate(o, transform);
            // Negative values already carry their minus sign when formatted, so only positive ones
            // get a "+" added.
            o.transform.GetComponentInChildren<Text>().text = string.Format((cost > 0 ? "+" : "")+"{0}", cost);
            o.transform.GetComponentInChildren<Text>().color = cost > 0 ? ColorUtility.COLOR_HP_SUB : ColorUtility.COLOR_HP_ADD;
            o.transform.localPosition = Vector3.up * 100f;
            o.transform.localScale = IsRight ? Vector3.one : new Vector3(1, 1, 1);
            // The coroutine runs on this item. The popup is a child of the item, so it is also
            // removed if the item is destroyed first.
            StartCoroutine(RunPopScore(o));
        });
    }

    //道具伤害弹出效果
    private IEnumerator RunPopScore(GameObject go)
    {
        yield return new WaitForSeconds(1);
        GameObject.Destroy(go);
    }

    public void SetDeath()
    {
        ShowModel(false);
        InfoPart.gameObject.SetActive(false);
    }

    public void ShowModel(bool isShow)
    {
        // Throws when no model has loaded yet, or after SetInfo destroyed it and the reload is
        // still pending.
        Model.SetActive(isShow);
    }

    public GameObject GetModel()
    {
        return Model;
    }
}
