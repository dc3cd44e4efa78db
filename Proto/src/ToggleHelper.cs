/*
 * Gives a Toggle visual feedback for hover, pressed and selected states by swapping the Image's
 * sprite, material or color, chosen by ToggleType, and by recoloring an optional text label. The
 * Toggle's value changes are listened to only while the object is enabled. Enabling applies the
 * current value without the callback, and disabling restores the normal look. OnToggle forwards
 * the new value with the arguments bound by Init, then updates the look. Pointer events apply the
 * hover or pressed look and, on exit or release, return to the selected or normal look based on
 * IsSelect.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Toggle))]
public class ToggleHelper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	public enum EToggleType
	{
		None,
		SpriteChange,
		MaterialChange,
		ColorChange,
	}

	[HideInInspector]public ESound CurClickSound = ESound.Btn_Click;
	/// <summary>
	/// None leaves the image untouched. Toggle changes still recolor Desc, but pointer events do
	/// nothing.
	/// </summary>
	[HideInInspector]public EToggleType ToggleType = EToggleType.None;
	
	private Toggle Togg;
	/// <summary>
	/// Img must be assigned whenever ToggleType is not None, because every look change writes to
	/// it.
	/// </summary>
	[HideInInspector]public Image Img;
	[HideInInspector]public TMPro.TextMeshProUGUI Desc;
	[HideInInspector]public Sprite NormalSpr;
	[HideInInspector]public Sprite SelectSpr;
	[HideInInspector]public Sprite PressSpr;
	[HideInInspector]public Material NormalMat;
	[HideInInspector]public Material SelectMat;
	[HideInInspector]public Material PressMat;
	/// <summary>
	/// Each look has a normal, a hover (Select) and a pressed (Press) value. The selected state
	/// reuses the pressed value.
	/// </summary>
	[HideInInspector]public Color NormalImgColor = Color.white;
	[HideInInspector]public Color SelectImgColor = Color.white;
	[HideInInspector]public Color PressImgColor = Color.white;
	[HideInInspector]public Color NormalTextColor = Color.black;
	[HideInInspector]public Color SelectTextColor = Color.black;
	[HideInInspector]public Color PressTextColor = Color.black;


	private bool IsSelect;//是否已经选中
	private object[] Args;
	private Action<bool, object[]> OnToggleCallback;

	private void Awake()
	{
		Togg = GetComponent<Toggle>();
	}

	private void OnEnable() 
    {
        // The listener is added here and removed in OnDisable, so a disabled toggle neither fires
        // the callback nor changes its look. The current value is then shown without invoking the
        // callback.
        Togg.onValueChanged.AddListener(OnToggle);
        OnToggleNotCallback(Togg.isOn);
    }
    
    private void OnDisable() 
    {
        Togg.onValueChanged.RemoveListener(OnToggle);

        // Disabling always shows the normal look, even when the toggle is on; OnEnable restores
        // the selected look.
        switch (ToggleType)
        {
			case EToggleType.SpriteChange:
				Img.sprite = NormalSpr;
				break;
			case EToggleType.MaterialChange:
				Img.material = NormalMat;
				break;
			case EToggleType.ColorChange:
				Img.color = NormalImgColor;
				break;
        }

        if (Desc != null)
        {
            Desc.color = NormalTextColor;
        }
    }
    
    public void Init(Action<bool, object[]> callback, params object[] args)
    {
	    OnToggleCallback = callback;
	    Args = args;
    }
 
    public void OnToggle(bool value)
    {
	    // The callback runs before IsSelect and the look are updated.
	    OnToggleCallback?.Invoke(value, Args);

	    IsSelect = value;
        switch (ToggleType)
        {
	        case EToggleType.SpriteChange:
		        Img.sprite = IsSelect ? PressSpr : NormalSpr;
		        break;
	        case EToggleType.MaterialChange:
		        Img.material = IsSelect ? PressMat : NormalMat;
		        break;
	        case EToggleType.ColorChange:
		        Img.color = IsSelect ? PressImgColor : NormalImgColor;
		        break;
        }

        if (Desc != null)
        {
            Desc.color = IsSelect ? PressTextColor : NormalTextColor;
        }
    }

	/// <summary>
	/// 不触发回调
	/// </summary>
	public void OnToggleNotCallback(bool value)
    {
	    // Same update as OnToggle, but without the callback. OnEnable uses it to show the current
	    // value.
	    IsSelect = value;
	    switch (ToggleType)
	    {
		    case EToggleType.SpriteChange:
			    Img.sprite = IsSelect ? PressSpr : NormalSpr;
			    break;
		    case EToggleType.MaterialChange:
			    Img.material = IsSelect ? PressMat : NormalMat;
			    break;
		    case EToggleType.ColorChange:
			    Img.color = IsSelect ? PressImgColor : NormalImgColor;
			    break;
	    }
		
	    if (Desc != null)
	    {
		    Desc.color = IsSelect ? PressTextColor : NormalTextColor;
	    }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
	    // The hover look replaces the selected look as well; OnPointerExit restores it from
	    // IsSelect.
	    if (ToggleType == EToggleType.None)
	    {
		    return;
	    }

	    switch (ToggleType)
	    {
		    case EToggleType.SpriteChange:
			    Img.sprite = SelectSpr;
			    break;
		    case EToggleType.MaterialChange:
			    Img.material = SelectMat;
			    break;
		    case EToggleType.ColorChange:
			    Img.color = SelectImgColor;
			    break;
	    }
		
	    if (Desc != null)
	    {
		    Desc.color = SelectTextColor;
	    }
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
	    if (ToggleType == EToggleType.None)
	    {
		    return;
	    }

	    switch (ToggleType)
	    {
		    case EToggleType.SpriteChange:
			    Img.sprite = IsSelect ? PressSpr : NormalSpr;
			    break;
		    case EToggleType.MaterialChange:
			    Img.material = IsSelect ? PressMat : NormalMat;
			    break;
		    case EToggleType.ColorChange:
			    Img.color = IsSelect ? PressImgColor : NormalImgColor;
			    break;
	    }
		
	    if (Desc != null)
	    {
		    Desc.color = IsSelect ? PressTextColor : NormalTextColor;
	    }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
	    // The pressed look shows while the pointer is held, whatever the current value.
	    if (ToggleType == EToggleType.None)
	    {
		    return;
	    }
	    
		switch (ToggleType)
		{
			case EToggleType.SpriteChange:
				Img.sprite = PressSpr;
				break;
			case EToggleType.MaterialChange:
				Img.material = PressMat;
				break;
			case EToggleType.ColorChange:
				Img.color = PressImgColor;
				break;
		}

		if (Desc != null)
		{
			Desc.color = PressTextColor;
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		// Returns to the look for IsSelect, as last set by OnToggle or OnToggleNotCallback.
		if (ToggleType == EToggleType.None)
		{
			return;
		}
			
		switch (ToggleType)
		{
			case EToggleType.SpriteChange:
				Img.sprite = IsSelect ? PressSpr : NormalSpr;
				break;
			case EToggleType.MaterialChange:
				Img.material = IsSelect ? PressMat : NormalMat;
				break;
			case EToggleType.ColorChange:
				Img.color = IsSelect ? PressImgColor : NormalImgColor;
				break;
		}

		if (Desc != null)
		{
			Desc.color = IsSelect ? PressTextColor : NormalTextColor;
		}
	}
}
