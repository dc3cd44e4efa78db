/*
 * Shows one cheat card's details and lets the player pay to reroll its extra attributes. SetData
 * stores the CheatDetail and fills the card view and power text. It then draws up to three
 * attribute rows with animated progress bars and enables the refresh button only when the player's
 * cash covers the cost read from system config 7007. The refresh button sends a
 * C2L_CheatAttrRefresh request carrying the card's Guid, and the L2C_CheatAttrRefresh callback
 * feeds the returned card info back into SetData, so the panel redraws after each reroll.
 * Listeners are added in OnEnable and removed in OnDisable, which also stops running progress
 * animations.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static ButtonHelper;

public class CheatCardBuildPanel : BaseUI
{

    #region 私有属性

    //卡牌
    CheatCardItem CheatCard;

    //能力值
    private TextMeshProUGUI Power;

    //属性列表
    private Transform AttrContent;
    /// <summary>
    /// Attribute rows in sibling order; row i shows extra effect slot i + 1.
    /// </summary>
    private List<GameObject> AttrItemList;

    //费用
    TextMeshProUGUI Consume;
    //刷新
    private ButtonHelper FreshBtn;
    //关闭按钮
    private Button CloseBtn;
    //作弊数据
    Proto.CheatDetail Data;
    //进度材质
    private Material CheatProgressMat;
    //协程
    private Coroutine ProgressLive1;
    /// <summary>
    /// Handles 1–3 belong to attribute rows 0–2, so one row's animation can be restarted without
    /// touching the others.
    /// </summary>
    private Coroutine ProgressLive2;
    private Coroutine ProgressLive3;

    #endregion

    #region Unity 生命周期
    private void Awake()
    {
        //卡牌
        CheatCard = transform.Find("Main/CardFrame/CheatCard").GetComponent<CheatCardItem>();
        CheatCard.SetClickType(ECheatItemClickType.None);
        
        //能力值
        Power = transform.Find("Main/CardFrame/Power").GetComponent<TextMeshProUGUI>();

        //属性列表
        AttrContent = transform.Find("Main/AttrContent");
        AttrItemList = new List<GameObject>();
        for (int i = 0; i < AttrContent.childCount; i++)
        {
            AttrItemList.Add(AttrContent.GetChild(i).gameObject);
            // Rows start hidden; RefreshProgress shows only those that have an effect.
            AttrItemList[i].SetActive(false);
        }
        //设置进度材质
        CheatProgressMat = new Material(AttrItemList[0].transform.Find("Progress").GetChild(0).GetComponent<Image>().material);
        //费用
        Consume = transform.Find("Main/Consume/Text").GetComponent<TextMeshProUGUI>();

        //刷新
        FreshBtn = transform.Find("Main/FreshBtn").GetComponent<ButtonHelper>();

        //关闭按钮
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }
    private void OnEnable()
    {
        // Pint[1] serves as the sprite index in this cost text and as the cash key in SetData;
        // Pint[0] is the amount shown and required.
        Consume.text = $"<sprite={MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(7007).Pint[1]}> <color=#ffffff>{MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(7007).Pint[0]}</color>";
        AddListener();
    }
    private void OnDisable()
    {
        // Stopping and nulling the handles keeps RefreshProgress from stopping stale coroutines
        // after the panel is enabled again.
        StopAllProgressCoroutines();
        RemoveListener();
    }

    private void StopAllProgressCoroutines()
    {
        if (ProgressLive1 != null)
        {
            StopCoroutine(ProgressLive1);
            ProgressLive1 = null;
        }
        if (ProgressLive2 != null)
        {
            StopCoroutine(ProgressLive2);
            ProgressLive2 = null;
        }
        if (ProgressLive3 != null)
        {
            StopCoroutine(ProgressLive3);
            ProgressLive3 = null;
        }
    }
    #endregion

    #region 监听
    private void AddListener()
    {
        // While enabled, any L2C_CheatAttrRefresh reply redraws the panel through this handler;
        // RemoveListener unsubscribes it.
        MgrSingleton<NetMgr>.Instance.L2C_CheatAttrRefresh_Callback += OnCheatAttrRefreshCallback;
        FreshBtn.SetNormalClickCallback(OnFreshBtnClick);
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }
    private void RemoveListener()
    {
        MgrSingleton<NetMgr>.Instance.L2C_CheatAttrRefresh_Callback -= OnCheatAttrRefreshCallback;
        FreshBtn.ClearClickCallback();
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }
    #endregion
    #region 数据
    public void SetData(Proto.CheatDetail data)
    {
        Data = data;
        //卡牌信息
        var conf = MgrSingleton<ConfigMgr>.Instance.GetCheatCardConfig(Data.CardId);
        //更新卡牌信息
        CheatCard.SetCheatInfo(Data);

        Power.text = $"<color=#D9EAFF>能力值:</color>  {MgrSingleton<DataMgr>.Instance.GetCheatPower(data)}";
        RefreshProgress();
        // The button is disabled when Cash[Pint[1]] is below Pint[0]: with a cost of 100, holding
        // 80 disables it and holding 100 leaves it normal.
        FreshBtn.SetState(MgrSingleton<DataMgr>.Instance.PlayerData.Cash[MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(7007).Pint[1]] < MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(7007).Pint[0] ? EButtonState.Disable : EButtonState.Normal);
    }

    /// <summary>
    /// 属性进度显示
    /// </summary>
    private void RefreshProgress()
    {
        //全部属性隐藏
        for (int i = 0; i < AttrItemList.Count; i++)
        {
            AttrItemList[i].SetActive(false);
        }
        // With no data every row stays hidden.
        if (Data == null) return;

        // Shown rows are capped by both EffectMax and the row count, so an EffectMax of 5 with 3
        // rows shows at most 3.
        for (int i = 0; i <  Data.EffectMax && i< AttrItemList.Count; i++)
        {
            AttrItemList[i].SetActive(true);
            int CheatConfId = 0;
            List<float> paramArray= new List<float>();
            // Rows 0–2 map to extra effect slots 1–3; any higher index keeps CheatConfId 0 and is
            // hidden below.
            if (i == 0)
            {
                CheatConfId = Data.ExEffectConfId1;
                paramArray = Data.ExEffectParams1;
            }
            else if (i == 1)
            {
                CheatConfId = Data.ExEffectConfId2;
                paramArray = Data.ExEffectParams2;
            }
            else if (i == 2)
            {
                CheatConfId = Data.ExEffectConfId3;
                paramArray = Data.ExEffectParams3;
            }
          

            //当前没有配置
            if (CheatConfId == 0)
            {
                // A config id of 0 marks an empty slot, so the row just shown is hidden again.
                AttrItemList[i].transform.gameObject.SetActive(false);
                continue;
            }
            //找到当前的作弊配置
            var conf = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(CheatConfId);
            var fObj = AttrItemList[i];
            fObj.SetActive(true);

            int costId = CheatConfId;
            Image icon = fObj.transform.Find("Icon").GetComponent<Image>();
            // The icon loads asynchronously; if the sprite is null the icon keeps its previous
            // look.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_cheat_icon_{costId}.png", (sp =>
            {
                if (sp != null)
                {
                    icon.sprite = sp;
                    icon.color = Color.white;
                }
            }));
            // Min and Max below show the config bounds divided by ParameterUnit, the same scaled
            // values handed to the progress bar.
            fObj.transform.Find("Desc").GetComponent<TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(conf.Description, paramArray, 2);
            fObj.transform.Find("Min").GetComponent<TextMeshProUGUI>().text =(conf.MinParams /conf.ParameterUnit).ToString();
            fObj.transform.Find("Max").GetComponent<TextMeshProUGUI>().text =(conf.MaxParams /conf.ParameterUnit).ToString();
            Transform progressRoot = fObj.transform.Find("Progress");

            // Each row stops its earlier coroutine before starting a new one, so a refresh does
            // not leave an older animation filling the same cells; the slot's first parameter is
            // the plotted value.
            if (i == 0)
            {
                if (ProgressLive1 != null) StopCoroutine(ProgressLive1);
                ProgressLive1 = StartCoroutine(ShowProgressRun(progressRoot, conf.MinParams / conf.ParameterUnit, conf.MaxParams / conf.ParameterUnit, Data.ExEffectParams1[0]));
            }
            else if (i == 1)
            {
                if (ProgressLive2 != null) StopCoroutine(ProgressLive2);
                ProgressLive2 = StartCoroutine(ShowProgressRun(progressRoot, conf.MinParams / conf.ParameterUnit, conf.MaxParams / conf.ParameterUnit, Data.ExEffectParams2[0]));
            }
            else if (i == 2)
            {
                if (ProgressLive3 != null) StopCoroutine(ProgressLive3);
                ProgressLive3 = StartCoroutine(ShowProgressRun(progressRoot, conf.MinParams / conf.ParameterUnit, conf.MaxParams / conf.ParameterUnit, Data.ExEffectParams3[0]));
            }
            
        }
    }

    private IEnumerator ShowProgressRun(Transform root, float min, float max, float current)
    {
        // Each cell waits 1/48 s, so a full 24-cell bar takes 0.5 s. Example: min 10, max 50,
        // current 30 gives Score 0.5 and Step 12, lit over 0.25 s. When max ≤ min the bar stays
        // empty, and values outside the range clamp to 0 or 24 cells.
        float timeScale = (1 / 24f) * 0.5f;
        // 计算当前值对应的比例
        float Score = (max > min) ? (current - min) / (max - min) : 0f;
        // 将比例限制在 0 到 1 之间
        Score = Mathf.Clamp(Score, 0f, 1f);
        // 计算当前比例对应的格子数
        int Step = Mathf.RoundToInt(Score * 24);
        // 确保格子数在 0 到 24 之间
        Step = Mathf.Clamp(Step, 0, 24);

        // Every cell is reset to no material first, so cells lit by an earlier run go dark before
        // the new fill.
        for (int i = 0; i < root.childCount; i++)
        {
            Image current_image = root.GetChild(i).GetComponent<Image>();
            if (current_image != null)
                current_image.material = null;
        }

        for (var i = 0; i < (Step); i++)
        {
            // The wait comes before each cell lights; if the bar has fewer than 24 children, the
            // extra steps only wait.
            yield return new WaitForSeconds(timeScale);
            if (i < root.childCount)
            {
                Image cur_img = root.GetChild(i).GetComponent<Image>();
                if (cur_img != null)
                {
                    // Each cell gets its own material copy so its offset does not change other
                    // cells; an offset of i × 0.04166, about 1/24, moves _GridTex one
                    // twenty-fourth further per cell.
                    var newMat = new Material(CheatProgressMat);
                    newMat.SetTextureOffset("_GridTex", new Vector2((float)i * 0.04166f, 0));
                    cur_img.material = newMat;
                }
            }
        }
    }
    #endregion

    #region 回调函数

    void OnCheatAttrRefreshCallback(Proto.L2C_CheatAttrRefresh data)
    {
        // The reply's card info replaces Data and redraws everything, including the button state
        // against the updated cash.
        SetData(data.CheatInfos.CardInfo);
    }


    private void OnFreshBtnClick(params object[] args)
    {
        // Nothing is sent until SetData has supplied a card.
        if (Data == null) return;
        var req = new Proto.C2L_CheatAttrRefresh();
        req.Guid = Data.Guid;
        MgrSingleton<NetMgr>.Instance.GateSend(Proto.OuterMessage.C2L_CheatAttrRefresh, req);
    }

    #endregion
}
