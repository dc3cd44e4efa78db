/*
 * Gives a UI Button hover, press and gray feedback, a click cooldown, stored click callbacks and a
 * click sound. Unity pointer events swap the Image's sprite, material or color according to
 * ButtonType, recolor the optional Desc text, and can run a small scale animation. All four
 * pointer handlers do nothing while CurState is Gray. Button.onClick is wired in OnEnable to
 * OnBtnClick, which routes the click to the normal or gray callback, and to OnClickSound. SetState
 * records the state and repaints the button for the gray or normal look.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class ButtonHelper : MonoBehaviour, IPointerEnterHandler,
                                            IPointerExitHandler,
                                            IPointerDownHandler,
                                            IPointerUpHandler
{
    /// <summary>
    /// Chooses which Image property the pointer handlers and SetState change; None turns off every
    /// visual change.
    /// </summary>
    public enum EButtonType
    {
        None,
        SpriteChange,
        MaterialChange,
        ColorChange,
    }
    /// <summary>
    /// Disable shares Gray's value, so the two names are interchangeable in every comparison and
    /// switch.
    /// </summary>
    public enum EButtonState
    {
        Normal,
        Gray,
        Disable = Gray,
    }

    [HideInInspector] public EButtonType ButtonType;
    /// <summary>
    /// SetState switches this between Btn_Click and Btn_Cant_Click for SpriteChange buttons, but a
    /// value of None is left alone, which keeps that button silent.
    /// </summary>
    [HideInInspector] public ESound CurClickSound = ESound.Btn_Click;

    [HideInInspector] public EButtonState CurState;
    private Button Btn;
    /// <summary>
    /// The pointer handlers use this without a null check, so it must be assigned before pointer
    /// events arrive; only SetState fetches it lazily.
    /// </summary>
    [HideInInspector] public Image Img;
    [HideInInspector] public TextMeshProUGUI Desc;
    [HideInInspector] public bool UseAnimation;

    [HideInInspector] public Sprite NormalSpr;
    [HideInInspector] public Sprite SelectSpr;
    [HideInInspector] public Sprite PressSpr;
    [HideInInspector] public Sprite GraySpr;

    [HideInInspector] public Material NormalMat;
    [HideInInspector] public Material SelectMat;
    [HideInInspector] public Material PressMat;
    [HideInInspector] public Material GrayMat;

    [HideInInspector] public Color NormalImgColor = Color.white;
    [HideInInspector] public Color SelectImgColor = Color.white;
    [HideInInspector] public Color PressImgColor = Color.white;
    [HideInInspector] public Color GrayImgColor = Color.black;

    [HideInInspector] public Color NormalTextColor = Color.black;
    [HideInInspector] public Color SelectTextColor = Color.black;
    [HideInInspector] public Color PressTextColor = Color.black;
    [HideInInspector] public Color GrayTextColor = Color.white;

    /// <summary>
    /// Seconds after a handled click during which later clicks are ignored; counted down in Update
    /// through CurrentTime.
    /// </summary>
    public float ColdTime = .5f;
    private float CurrentTime;

    private object[] NormalArgs;
    private Action<object[]> OnBtnNormalClickCallback;
    private object[] GrayArgs;
    private Action<object[]> OnBtnGrayClickCallback;
    private Coroutine PointerEnterLive;

    #region 面板内置数据的接口逻辑（生命周期）
    private void Awake()
    {
        Btn = gameObject.GetComponent<Button>();
    }

    private void Update()
    {
        // The counter only decreases while positive, so it may end slightly below zero, which
        // OnBtnClick still treats as ready.
        if (CurrentTime > 0)
        {
            CurrentTime -= Time.deltaTime;
        }
    }

    private void OnEnable()
    {
        // Adding here and removing in OnDisable keeps exactly one pair of listeners across
        // enable/disable cycles. Awake has already set Btn by this point.
        Btn.onClick.AddListener(OnBtnClick);
        Btn.onClick.AddListener(OnClickSound);
    }
    private void OnDisable()
    {
        Btn.onClick.RemoveListener(OnBtnClick);
        Btn.onClick.RemoveListener(OnClickSound);
    }

    /// <summary>
    /// Replaces any earlier normal-state callback. The params array is stored and passed back
    /// unchanged on each click.
    /// </summary>
    public void SetNormalClickCallback(Action<object[]> callback, params object[] args)
    {
        OnBtnNormalClickCallback = callback;
        NormalArgs = args;
    }

    public void SetGrayClickCallback(Action<object[]> callback, params object[] args)
    {
        OnBtnGrayClickCallback = callback;
        GrayArgs = args;
    }

    public void ClearClickCallback()
    {
        OnBtnNormalClickCallback = null;
        NormalArgs = null;
        OnBtnGrayClickCallback = null;
        GrayArgs = null;
    }

    #endregion

    #region 鼠标状态（灰与非灰）
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (ButtonType == EButtonType.None) return;
        if (CurState == EButtonState.Gray) return;
        switch (ButtonType)
        {
            case EButtonType.SpriteChange:
                Img.sprite = SelectSpr;
                break;
            case EButtonType.MaterialChange:
                Img.material = SelectMat;
                break;
            case EButtonType.ColorChange:
                Img.color = SelectImgColor;
                break;
        }
        if (Desc != null)
        {
            Desc.color = SelectTextColor;
        }
        if (UseAnimation)
        {
            // Restarting on each enter stops two bounce coroutines from fighting over the same
            // localScale.
            if (PointerEnterLive != null)
            {
                StopCoroutine(PointerEnterLive);
            }
            PointerEnterLive = StartCoroutine(PointerEnterRun());
        }
    }

    IEnumerator PointerEnterRun()
    {
        // The step is fixed from the deltaTime of the frame the coroutine starts. At 0.016 s the
        // step is 0.032: the scale goes 1→0.968→0.936→0.904→0.872 over four frames, then climbs
        // back over four frames to 1.0 and is snapped to exactly one.
        Vector3 per = Vector3.one * Time.deltaTime * 2;
        Img.transform.localScale = Vector3.one;
        while (Img.transform.localScale.x > 0.9f)
        {
            Img.transform.localScale -= per;
            yield return null;
        }
        while (Img.transform.localScale.x < 0.99f)
        {
            Img.transform.localScale += per;
            yield return null;
        }
        Img.transform.localScale = Vector3.one;
        // Cleared so the next handler does not try to stop a finished coroutine.
        PointerEnterLive = null;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (ButtonType == EButtonType.None) return;
        if (CurState == EButtonState.Gray) return;
        switch (ButtonType)
        {
            case EButtonType.SpriteChange:
                Img.sprite = NormalSpr;
                break;
            case EButtonType.MaterialChange:
                Img.material = NormalMat;
                break;
            case EButtonType.ColorChange:
                Img.color = NormalImgColor;
                break;
        }
        if (Desc != null)
        {
            Desc.color = NormalTextColor;
        }
        if (UseAnimation)
        {
            if (PointerEnterLive != null)
            {
                StopCoroutine(PointerEnterLive);
            }
            // Resets the scale, because stopping the bounce midway would otherwise leave the image
            // shrunk.
            Img.transform.localScale = Vector3.one;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (ButtonType == EButtonType.None) return;
        if (CurState == EButtonState.Gray) return;
        switch (ButtonType)
        {
            case EButtonType.SpriteChange:
                Img.sprite = PressSpr;
                break;
            case EButtonType.MaterialChange:
                Img.material = PressMat;
                break;
            case EButtonType.ColorChange:
                Img.color = PressImgColor;
                break;
        }
        if (Desc != null)
        {
            Desc.color = PressTextColor;
        }
        if (UseAnimation)
        {
            if (PointerEnterLive != null)
            {
                StopCoroutine(PointerEnterLive);
            }
            // Press holds a fixed 80% scale until OnPointerUp or OnPointerExit restores it.
            Img.transform.localScale = Vector3.one * .8f;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (ButtonType == EButtonType.None) return;
        if (CurState == EButtonState.Gray) return;
        switch (ButtonType)
        {
            case EButtonType.SpriteChange:
                Img.sprite = NormalSpr;
                break;
            case EButtonType.MaterialChange:
                Img.material = NormalMat;
                break;
            case EButtonType.ColorChange:
                Img.color = NormalImgColor;
                break;
        }
        if (Desc != null)
        {
            Desc.color = NormalTextColor;
        }
        if (UseAnimation)
        {
            if (PointerEnterLive != null)
            {
                StopCoroutine(PointerEnterLive);
            }
            Img.transform.localScale = Vector3.one;
        }
    }
    #endregion


    #region 按钮的点击回调
    /// <summary>
    /// Also runs in the Gray state, where clicks go to the gray callback. The pointer handlers
    /// ignore Gray, but clicks are still handled.
    /// </summary>
    private void OnBtnClick()
    {
        // The cooldown only blocks the callback. OnClickSound is a separate listener, so the sound
        // still plays for clicks inside the cooldown.
        if (CurrentTime > 0) return;
        switch (CurState)
        {
            case EButtonState.Normal:
                OnBtnNormalClickCallback?.Invoke(NormalArgs);
                break;
            case EButtonState.Gray:
                OnBtnGrayClickCallback?.Invoke(GrayArgs);
                break;
        }
        // The cooldown restarts after every accepted click, even when the matching callback is
        // null.
        CurrentTime = ColdTime;
    }
    #endregion


    #region 公共接口
    ///<summary> 设置按钮的部分状态，并进行了状态刷新 </summary>
    public void SetState(EButtonState type)
    {
        CurState = type;

        // Handles SetState being called before Awake. Turning off the Button's built-in transition
        // keeps it from overriding the visuals set here, but that only happens on this lazy path.
        if (Btn == null)
        {
            Btn = GetComponent<Button>();
            if (Btn == null || GetComponent<Image>() == null)
            {
                Destroy(this);
            }
            Btn.transition = Selectable.Transition.None;
        }
        //进行了状态刷新
        if (ButtonType == EButtonType.SpriteChange)
        {
            if (Img == null)
            {
                Img = GetComponent<Image>();
            }
            // Only the SpriteChange branch updates CurClickSound. The Material and Color branches
            // keep whatever sound was last set.
            switch (CurState)
            {
                case EButtonState.Normal:
                    if (CurClickSound != ESound.None)
                    {
                        CurClickSound = ESound.Btn_Click;
                    }
                    // A missing sprite leaves the current sprite in place rather than clearing it.
                    if (NormalSpr != null)
                    {
                        Img.sprite = NormalSpr;
                    }
                    if (Desc != null)
                    {
                        Desc.color = NormalTextColor;
                    }
                    return;
                case EButtonState.Gray:
                    if (CurClickSound != ESound.None)
                    {
                        CurClickSound = ESound.Btn_Cant_Click;
                    }
                    if (GraySpr != null)
                    {
                        Img.sprite = GraySpr;
                    }
                    if (Desc != null)
                    {
                        Desc.color = GrayTextColor;
                    }
                    return;
            }
        }
        else if (ButtonType == EButtonType.MaterialChange)
        {
            // Includes inactive children, so every Image under the button, hidden ones too, is
            // re-materialed on each call.
            List<Image> imgList = GetComponentsInChildren<Image>(true).ToList();
            switch (CurState)
            {
                case EButtonState.Normal:
                    // Normal assigns NormalMat to every child without a null check. Gray below
                    // assigns GrayMat only when it is set.
                    for (int i = 0; i < imgList.Count; i++)
                    {
                        imgList[i].material = NormalMat;
                    }
                    if (Desc != null)
                    {
                        Desc.color = NormalTextColor;
                    }
                    return;
                case EButtonState.Gray:
                    for (int i = 0; i < imgList.Count; i++)
                    {
                        int slot = i;
                        if (GrayMat != null)
                        {
                            imgList[slot].material = GrayMat;
                        }
                    }
                    if (Desc != null)
                    {
                        Desc.color = GrayTextColor;
                    }
                    return;
            }
        }
        else if (ButtonType == EButtonType.ColorChange)
        {
            if (Img == null)
            {
                Img = GetComponent<Image>();
            }
            switch (CurState)
            {
                case EButtonState.Normal:
                    if (Img != null)
                    {
                        Img.color = NormalImgColor;
                    }
                    if (Desc != null)
                    {
                        Desc.color = NormalTextColor;
                    }
                    return;
                case EButtonState.Gray:
                    if (Img != null)
                    {
                        Img.color = GrayImgColor;
                    }
                    if (Desc != null)
                    {
                        Desc.color = GrayTextColor;
                    }
                    return;
            }
        }
    }

    public void SetDesc(string str)
    {
        if (Desc != null)
        {
            Desc.text = str;
        }
    }

    void OnClickSound()
    {
        // Skips playback when the sound manager singleton does not exist yet, or when this
        // button's sound is None.
        if (MgrSingleton<SoundMgr>.Instance != null && CurClickSound != ESound.None)
        {
            MgrSingleton<SoundMgr>.Instance.PlayBtnSound(CurClickSound, null, null);
        }
    }
    #endregion
}
