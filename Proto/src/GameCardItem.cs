/*
 * Draws one card: its front or back, an optional effect overlay, a lock marker and a grey mask,
 * and tracks whether the card is selected, with animations. SetInfo with null hides the object.
 * Selection changes are reported to the game control window, single or multi depending on
 * GameModel divided by 1000, through AddSelectCard and RemoveSelectCard. Locked cards ignore
 * selection changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCardItem : MonoBehaviour
{
    private Transform Card;
    
    private Image Effect;
    
    private Image Face;
    
    private GameObject Lock;
    
    private Animator CardAnimator;

    private Proto.CardInfo Info;

    private Proto.CheatDetail CheatData;

    private bool IsSelected;

    void Awake()
    {
        Card = transform.Find("Card");
        Effect = Card.Find("Effect").GetComponent<Image>();
        Effect.gameObject.SetActive(false);
        Face = Card.Find("Face").GetComponent<Image>();
        Lock = Card.Find("Lock").gameObject;
        CardAnimator = Card.GetComponent<Animator>();
    }
    
    /// <summary>
    /// 设置卡片信息
    /// </summary>
    public void SetInfo(Proto.CardInfo info, bool isGray = false)
    {
        Info = info;
        if (info == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            // The front is drawn only when bShowBack is 0 and CardId is positive; for example
            // CardId 0 with bShowBack 0 still shows the back.
            if (info.bShowBack == 0 && info.CardId > 0)
            {
                // The front frame goes on the Card's own Image, and the cheat data is applied only
                // after that sprite loads.
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_front_0.png",
                    (sp) =>
                    {
                        if (sp != null)
                        {
                            Card.GetComponent<Image>().sprite = sp;
                            Card.GetComponent<Image>().color = Color.white;
                            
                            SetCheatInfo(info.CheatInfo);
                        }
                    });
                if (info.ExEffectId != 0)
                {
                    MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                    $"Assets/UI/Sprite2/Card/card_effect_{info.ExEffectId}.png",
                        (sp) =>
                        {
                            if (sp != null)
                            {
                                Effect.sprite = sp;
                                Effect.color = Color.white;
                                Effect.gameObject.SetActive(true);
                            }
                        });
                }
                else
                {
                    // Clears the effect so a reused card does not keep an overlay from its earlier
                    // info.
                    Effect.sprite = null;
                    Effect.color = Color.clear;
                    Effect.gameObject.SetActive(false);
                }

                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_{info.CardId}.png",
                    (sp) =>
                    {
                        if (sp != null)
                        {
                            Face.sprite = sp;
                            Face.color = Color.white;
                        }
                    });
            }
            else
            {
                // On the back side the cheat data is applied at once, and the back sprite goes on
                // Face rather than on the Card image.
                SetCheatInfo(info.CheatInfo);
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_back_0.png",
                    (sp) =>
                    {
                        if (sp != null)
                        {
                            Face.sprite = sp;
                            Face.color = Color.white;
                        }
                    });
                Effect.gameObject.SetActive(false);
            }

            // Lock and the animator are optional, hence the null checks; the lock shows only when
            // bShowBlock equals 1.
            if (Lock != null) Lock.SetActive(info.bShowBlock == 1);
            if (CardAnimator != null)
            {
                PlayAnimation("Idle");
            }
        }

        // Runs even when info is null; the Mask child is optional and only toggled if found.
        if (isGray)
        {
            if (Card.transform.Find("Mask") != null)
            {
                Card.transform.Find("Mask").gameObject.SetActive(true);
            }
        }
        else
        {
            if (Card.transform.Find("Mask") != null)
            {
                Card.transform.Find("Mask").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置卡片作弊信息
    /// </summary>
    /// <param name="data"></param>
    private void SetCheatInfo(Proto.CheatDetail data)
    {
        // The material is reset before the early return, so a card with no cheat data ends up with
        // no material. Data is skipped when null or when CardId or Guid is 0.
        Card.GetComponent<Image>().material = null;
        CheatData = data;
        if (data == null || data.CardId == 0 || data.Guid == 0)
        {
            return;
        }
        var cheatCardConfig = MgrSingleton<ConfigMgr>.Instance.GetCheatCardConfig(CheatData.CardId);
    }
    

    /// <summary>
    /// 获取卡片信息
    /// </summary>
    /// <returns></returns>
    public Proto.CardInfo GetInfo()
    {
        return Info;
    }

    /// <summary>
    /// 设置卡片选中状态
    /// </summary>
    /// <param name="isSelect"></param>
    /// <returns></returns>
    public void SetSelectState(bool isSelect)
    {
        // A locked card returns here, so neither its state nor the control window changes.
        if (Info != null && Info.bShowBlock == 1)
        {
            return;
        }
        // Animations play only when the state actually changes, but the control window is notified
        // on every call.
        if (CardAnimator != null && IsSelected != isSelect)
        {
            if (isSelect)
            {
                PlayAnimation("Select");
            }
            else
            {
                PlayAnimation("UnSelect");
            }
        }

        if (isSelect)
        {
            // Integer division picks the window: GameModel 1003 gives 1 and the single window,
            // while 2001 gives 2 and the multi window.
            MgrSingleton<UIMgr>.Instance.GetUI<GameControlStableBase>(MgrSingleton<DataMgr>.Instance.GameModel/1000==1?EUI.GameControlStable_SingleWindow:EUI.GameControlStable_MultiWindow).AddSelectCard(Info);
        }
        else
        {
            MgrSingleton<UIMgr>.Instance.GetUI<GameControlStableBase>(MgrSingleton<DataMgr>.Instance.GameModel/1000==1?EUI.GameControlStable_SingleWindow:EUI.GameControlStable_MultiWindow).RemoveSelectCard(Info);
        }
        IsSelected = isSelect;
    }

    /// <summary>
    /// 获取卡片选中状态
    /// </summary>
    /// <returns></returns>
    public bool GetSelectState()
    {
        return IsSelected;
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="animName">动画名称</param>
    public void PlayAnimation(string animName)
    {
        if (CardAnimator != null)
        {
            // Checks layer 0 and restarts from the beginning only when another state is playing,
            // so repeated calls do not restart the clip.
            if (!CardAnimator.GetCurrentAnimatorStateInfo(0).IsName(animName))
            {
                CardAnimator.Play(animName, 0,0);
            }
        }
    }
    
}
