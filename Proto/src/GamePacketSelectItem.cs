/*
 * Drives one entry of a card-selection list: Awake caches the child UI parts, SetInfo fills them
 * from the card's config and from sprites loaded asynchronously, and the select button reports the
 * choice to the fight server. SetInfo hides the entry when given no card. Config Type 1 cards show
 * a Face image over a front frame, with an optional effect border, or a card back. Other types
 * draw the card art on the Card image itself and show both name and description. A click sends
 * SourcesID and the card's Guid, then closes the selection window.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Proto;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卡牌选择界面的Item
/// </summary>
public class GamePacketSelectItem : MonoBehaviour
{
    /// <summary>
    /// Card's own Image holds the frame or full art; Effect and Face are its children layered over
    /// it.
    /// </summary>
    private Transform Card;
    private Image Effect;
    private Image Face;
    private TextMeshProUGUI Name;
    private TextMeshProUGUI Desc;
    private Button SelectBtn;

    /// <summary>
    /// Info and SourcesID are kept only for the click handler, which reads them after SetInfo has
    /// returned.
    /// </summary>
    private CardInfo Info;
    private long SourcesID;
    /// <summary>
    /// Config is a field rather than a local because the load callback for non-Type-1 cards reads
    /// Config.Name and Config.Desc when the sprite arrives. If SetInfo runs again before that, the
    /// callback uses the newer Config.
    /// </summary>
    private Proto.PokerConfig Config;
    
    private void Awake()
    {
        Card = transform.Find("Card");
        Effect = Card.Find("Effect").GetComponent<Image>();
        // The effect border starts hidden and is only turned on once an effect sprite has loaded.
        Effect.gameObject.SetActive(false);
        Face = Card.Find("Face").GetComponent<Image>();
        
        Name = transform.Find("Name").GetComponent<TextMeshProUGUI>();
        Desc = transform.Find("Desc").GetComponent<TextMeshProUGUI>();
        SelectBtn = transform.Find("SelectBtn").GetComponent<Button>();
    }
    
    /// <summary>
    /// The listener is added on enable and removed on disable, so it is attached only once however
    /// often the item is shown.
    /// </summary>
    private void OnEnable()
    {
        SelectBtn.onClick.AddListener(OnSelectBtnClick);
    }
    
    private void OnDisable()
    {
        SelectBtn.onClick.RemoveListener(OnSelectBtnClick);
    }

    public void SetInfo(CardInfo info, long sourcesID)
    {
        // Info is stored before the null check, so a null card also clears the Info that the
        // select button sends.
        Info = info;
        SourcesID = sourcesID;

        if(info == null)
        {
            // Deactivating also fires OnDisable, so a hidden entry has no click listener.
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);


        //卡片属性
        Config = MgrSingleton<ConfigMgr>.Instance.GetCardConfig(info.CardId);
        if (Config.Type == 1)
        {
            Face.gameObject.SetActive(true);
            if (Name != null)
            {
                Name.gameObject.SetActive(false);
            }
            if (Desc != null)
            {
                Desc.gameObject.SetActive(true);
                Desc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(Config.Desc);
            }
            
            // The back is shown when bShowBack is nonzero or when CardId is zero or negative.
            if(info.bShowBack == 0 && info.CardId > 0)
            {
                // Each load callback only assigns when a sprite came back, so a failed load leaves
                // the previous sprite in place. For example, CardId 12 loads card_12.png into
                // Face.
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", "Assets/UI/Sprite2/Card/card_front_" + 0.ToString() + ".png", (sp) =>
                {
                    if (sp != null)
                    {
                        Card.GetComponent<Image>().sprite = sp;
                        Card.GetComponent<Image>().color = UnityEngine.Color.white;
                    }
                });

                //额外边框动画
                if (info.ExEffectId != 0)
                {
                    MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", "Assets/UI/Sprite2/Card/card_effect_" + info.ExEffectId.ToString() + ".png", (sp) =>
                    {
                        if (sp != null)
                        {
                            Effect.sprite = sp;
                            Effect.color = UnityEngine.Color.white;
                            Effect.gameObject.SetActive(true);
                        }
                    });
                }
                else
                {
                    // The sprite and color are reset so that an entry reused from a card with an
                    // effect border does not keep that border.
                    Effect.sprite = null;
                    Effect.color = UnityEngine.Color.clear;
                    Effect.gameObject.SetActive(false);
                }
                
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", "Assets/UI/Sprite2/Card/card_" + info.CardId.ToString() + ".png", (sp) =>
                {
                    if (sp != null)
                    {
                        Face.sprite = sp;
                        Face.color = UnityEngine.Color.white;
                    }
                });
            }
            else
            {
                // The back goes into Face rather than the Card image, so Card keeps whatever frame
                // sprite it already had.
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", "Assets/UI/Sprite2/Card/card_back_" + 0.ToString() + ".png", (sp) =>
                {
                    if (sp != null)
                    {
                        Face.sprite = sp;
                        Face.color = UnityEngine.Color.white;
                    }
                });

                // This is hidden at once, while the back sprite arrives later through its
                // callback.
                Effect.gameObject.SetActive(false);
            }
        }
        else
        {
            //进行正面绘制
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", "Assets/UI/Sprite2/Card/card_" + info.CardId.ToString() + ".png", (sp) =>
            {
                // Hiding Effect and Face and filling Name and Desc all happen inside the callback.
                // Until a sprite loads, or if it never does, the entry keeps its earlier layout.
                if (sp != null)
                {
                    Card.GetComponent<Image>().sprite = sp;
                    Card.GetComponent<Image>().color = UnityEngine.Color.white;
                    Card.Find("Effect").gameObject.SetActive(false);
                    Card.Find("Face").gameObject.SetActive(false);

                    if (Name != null)
                    {
                        Name.gameObject.SetActive(true);
                        Name.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(Config.Name);
                    }
                    if(Desc != null)
                    {
                        Desc.gameObject.SetActive(true);
                        Desc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(Config.Desc);
                    }
                }
            });
        }
        
    }

    private void OnSelectBtnClick()
    {
        C2F_CardSelect data = new C2F_CardSelect();
        data.SourceCardGuid = SourcesID;
        // Sends the source guid with the picked card as a one-element list, then closes the
        // selection window.
        data.CardGuid = new List<long>() { Info.Guid };
        // The request goes out on the fight connection under the C2F_CardSelect message id.
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_CardSelect, data);

        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GamePacketSelectWindow, false, 0);
    }
}
