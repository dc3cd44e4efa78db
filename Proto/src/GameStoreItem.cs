/*
 * Shows one card for sale in the in-game store and turns its clicks into a detail popup, a buy
 * request or a message. The store window passes a StoreCardDetail to SetInfo. For a cheat card,
 * SetInfo hands the data to the CheatCardItem child; otherwise it loads the card back, effect and
 * face sprites asynchronously into the Card child. OnGameMoneyModify decides between the buy and
 * sold-out buttons right after SetInfo, and again on each money change that DataMgr reports while
 * the item is enabled.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Proto;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameStoreItem : MonoBehaviour
{
    /// <summary>
    /// Null when the prefab has no Card child or while a cheat card is shown; OnEnable and
    /// OnDisable reach it through ?. so the detail click is then left out.
    /// </summary>
    private Button DetailBtn;
    private Transform Card;
    private Image Effect;
    private Image Face;
    private Transform CheatCard;

    private ButtonHelper BuyBtn;
    private Button OffBtn;

    /// <summary>
    /// Last data given to SetInfo; OnGameMoneyModify and the buy click read its price, stock and
    /// guid, so SetInfo has to run before either of them.
    /// </summary>
    private StoreCardDetail Info;
    /// <summary>
    /// Filled only on the regular-card path; the detail popup builds its title and description from
    /// these.
    /// </summary>
    private PokerConfig Config;
    private List<int> Paras;

    private void Awake()
    {
        // Card is optional, but BuyBtn and OffBtn must exist because their components are fetched
        // without a check.
        Card = transform.Find("Card");
        if (Card != null)
        {
            DetailBtn = Card.GetComponent<Button>();
            Effect = Card.Find("Effect").GetComponent<Image>();
            Face = Card.Find("Face").GetComponent<Image>();
        }

        CheatCard = transform.Find("CheatCard");

        BuyBtn = transform.Find("BuyBtn").GetComponent<ButtonHelper>();
        OffBtn = transform.Find("OffBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        // Every subscription here is undone in OnDisable, so a hidden item stops reacting to money
        // changes and clicks.
        MgrSingleton<DataMgr>.Instance.AddGameMoneyAction(OnGameMoneyModify);

        DetailBtn?.onClick.AddListener(OnDetailBtnClick);

        BuyBtn.SetGrayClickCallback(OnBuyBtnGrayClick);
        BuyBtn.SetNormalClickCallback(OnBuyBtnNormalClick);

        OffBtn.onClick.AddListener(OnOffBtnClick);
    }

    private void OnDisable()
    {
        MgrSingleton<DataMgr>.Instance.RemoveGameMoneyAction(OnGameMoneyModify);

        DetailBtn?.onClick.RemoveListener(OnDetailBtnClick);

        BuyBtn.ClearClickCallback();

        OffBtn.onClick.RemoveListener(OnOffBtnClick);
    }

    public void SetInfo(StoreCardDetail info)
    {
        // Info is stored even when null; a null detail just hides the slot, which is how the
        // window blanks slots past the end of its card list.
        Info = info;
        if (info == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // The cheat path needs both cheat info and card config type 9; a card with cheat info of
        // any other type goes through the regular face images.
        if (info.Card.CheatInfo != null &&
            MgrSingleton<ConfigMgr>.Instance.GetCardConfig(info.Card.CardId).Type == 9)
        {
            gameObject.SetActive(true);

            // With these cleared, the ?. calls on DetailBtn skip the detail click for this item
            // until a regular card is set again.
            Card = null;
            DetailBtn = null;
            Effect = null;
            Face = null;

            // The cheat card is drawn by its own CheatCardItem in detail-only click mode instead
            // of by the Card images.
            CheatCard.GetComponent<CheatCardItem>().SetClickType(ECheatItemClickType.OnlyDetail);
            CheatCard.GetComponent<CheatCardItem>().SetCheatInfo(info.Card.CheatInfo);

            BuyBtn.SetDesc($"<sprite=9> {Info.Price}");

            // Called directly so the buttons match the current money at once, without waiting for
            // the next money change.
            OnGameMoneyModify(MgrSingleton<DataMgr>.Instance.GameMoney);
        }
        else
        {
            gameObject.SetActive(true);

            // Finds the Card children again after a cheat card cleared them, so a slot can switch
            // back from a cheat card to a regular one.
            if (Card == null)
            {
                Card = transform.Find("Card");
                if (Card != null)
                {
                    DetailBtn = Card.GetComponent<Button>();
                    Effect = Card.Find("Effect").GetComponent<Image>();
                    Face = Card.Find("Face").GetComponent<Image>();
                }
            }

            Config = MgrSingleton<ConfigMgr>.Instance.GetCardConfig(info.Card.CardId);
            Paras = info.Card.ExEffectParams;

            // The three sprite loads run independently and finish later; each callback hides or
            // clears its image when the asset is missing, so no stale sprite is left showing.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                "Assets/UI/Sprite2/Card/card_front_0.png",
                (Sprite sp) =>
                {
                    if (sp != null)
                    {
                        Card.GetComponent<Image>().sprite = sp;
                        Card.GetComponent<Image>().color = Color.white;
                    }
                    else
                    {
                        Card.GetComponent<Image>().color = Color.clear;
                    }
                }
            );
            // An effect id of 0 clears and hides the effect image right away; any other id builds
            // the path from it, e.g. id 3 loads card_effect_3.png.
            if (info.Card.ExEffectId != 0)
            {
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                    $"Assets/UI/Sprite2/Card/card_effect_{info.Card.ExEffectId}.png",
                    (Sprite sp) =>
                    {
                        if (sp != null)
                        {
                            Effect.sprite = sp;
                            Effect.gameObject.SetActive(true);
                        }
                        else
                        {
                            Effect.gameObject.SetActive(false);
                        }
                    }
                );
            }
            else
            {
                Effect.sprite = null;
                Effect.gameObject.SetActive(false);
            }

            // The face path comes from the card id, e.g. card id 1203 loads card_1203.png.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                $"Assets/UI/Sprite2/Card/card_{info.Card.CardId}.png",
                (Sprite sp) =>
                {
                    if (sp != null)
                    {
                        Face.sprite = sp;
                        Face.color = Color.white;
                    }
                    else
                    {
                        Face.color = Color.clear;
                    }
                }
            );

            BuyBtn.SetDesc($"<sprite=9> {Info.Price}");

            OnGameMoneyModify(MgrSingleton<DataMgr>.Instance.GameMoney);
        }
    }

    /// <summary>
    /// LeftCount above 0 shows BuyBtn and hides OffBtn; otherwise OffBtn shows instead. While buff
    /// 20050 is active, its first effect parameter is subtracted from money before the price check:
    /// money 100, parameter 10, price 95 gives 90 &lt; 95, so the button turns Gray.
    /// </summary>
    private void OnGameMoneyModify(long money)
    {
        if (Info.LeftCount > 0)
        {
            int offPrice = 0;
            if (MgrSingleton<DataMgr>.Instance.GameHasBuff(new List<int> {20050}))
            {
                offPrice = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(20050).EffectParams[0][0];
            }

            BuyBtn.gameObject.SetActive(true);
            OffBtn.gameObject.SetActive(false);
            // Equal amounts count as affordable: money 95, no buff and price 95 give Normal.
            if (money - offPrice >= Info.Price)
            {
                BuyBtn.SetState(ButtonHelper.EButtonState.Normal);
            }
            else
            {
                BuyBtn.SetState(ButtonHelper.EButtonState.Gray);
            }
        }
        else
        {
            BuyBtn.gameObject.SetActive(false);
            OffBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The title and description come from the regular card's config, and Paras fills the
    /// description parameters.
    /// </summary>
    private void OnDetailBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.SimpleDetailWindow, (GameObject go) =>
        {
            go.GetComponent<SimpleDetailWindow>().SetInfo(
                MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(Config.Name),
                MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(Config.Desc, Paras, 2)
            );
        });
    }

    /// <summary>
    /// The Gray state means the check in OnGameMoneyModify failed, so this click only pops a
    /// message and sends nothing.
    /// </summary>
    private void OnBuyBtnGrayClick(object[] args)
    {
        MgrSingleton<UIMgr>.Instance.PopLine("金币不足");
    }

    /// <summary>
    /// Sends only the card guid. The item does not lower its own stock; it changes only when new
    /// data reaches SetInfo or OnGameMoneyModify.
    /// </summary>
    private void OnBuyBtnNormalClick(object[] args)
    {
        C2F_StoreBuyCard proto = new C2F_StoreBuyCard();
        proto.CardGuid = Info.Card.Guid;
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_StoreBuyCard, proto);
    }

    /// <summary>
    /// OffBtn replaces BuyBtn when LeftCount is 0 or less, and clicking it only pops a message.
    /// </summary>
    private void OnOffBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.PopLine("已售罄");
    }
}
