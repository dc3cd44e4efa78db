using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家信息界面
/// </summary>
public class PlayerInfoWindow : BaseUI
{
    // 背景
    private Image BG;
    // UI开关按钮
    private Button CloseBtn;

    private void Awake()
    {
        // The background and close button are both on the root object, so a click anywhere on it
        // closes the window.
        BG = gameObject.GetComponent<Image>();
        CloseBtn = gameObject.GetComponent<Button>();
        AddListener();
    }

    private void OnDestroy()
    {
        // This removes the listener added in Awake.
        RemoveListener();
        BG = null;
        CloseBtn = null;
    }

    /// <summary>
    /// 添加监听
    /// </summary>
    private void AddListener()
    {
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        
    }

    /// <summary>
    /// 移除监听
    /// </summary>
    private void RemoveListener()
    {
        CloseBtn.onClick.RemoveListener(OnCloseBtnClick);

    }

    /// <summary>
    /// 设置背景颜色
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowBlack(bool isShow)
    {
    }

    /// <summary>
    /// 点击UI界面开关按钮
    /// </summary>
    private void OnCloseBtnClick()
    {
        Close();
    }
}
