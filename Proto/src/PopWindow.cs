/*
 * Builds a notification popup with a title, a content text and one or two buttons, all filled in
 * once by Init. Each button runs its optional callback and then Close. For the timed button types
 * Init starts TimeRun, which counts down on one button's label and then clicks that button through
 * code. OnDestroy stops the countdown and drops the listeners, so a destroyed window cannot fire a
 * callback later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通知窗口
/// </summary>
public class PopWindow : BaseUI
{
    /// <summary>
    /// 窗口类型大小(带背景长宽)
    /// </summary>
    public enum EWindowSize
    {
        Error,
        /// <summary>
        /// Each size's numeric value is the window's width and height including background, e.g.
        /// Small is 800; Error is 0.
        /// </summary>
        Small = 800,
        Middle = 900,
        Large = 1200,
    }

   /// <summary>
   /// 按钮类型
   /// </summary>
    public enum EBtnType
    { 
        Error,
        OK,//只有确定按钮
        OK_TIME,// 只有确定按钮带时间倒计时
        /// <summary>
        /// Order matters: Init hides the cancel button for every type declared before DOUBLE, which
        /// means Error, OK and OK_TIME.
        /// </summary>
        DOUBLE,//取消和确定
        DOUBLE_TIME_OK,//取消和确定 时间倒计时 确定
        DOUBLE_TIME_CANCEL,// 取消和确定 时间倒计时 取消
    }

    //按钮类型
    private EBtnType m_BtnType;

    /// <summary>
    /// 内容框架
    /// </summary>
    private Transform Frame;


    /// <summary>
    /// 标题
    /// </summary>
    private TextMeshProUGUI Title;

    /// <summary>
    /// 内容
    /// </summary>
    private TextMeshProUGUI Content;

    /// <summary>
    /// 确认按钮
    /// </summary>
    private Button OKBtn;

    /// <summary>
    /// 取消按钮
    /// </summary>
    private Button CancelBtn;

    private Coroutine TimeRunCor;


    /// <summary>
    /// 初始化赋值
    /// </summary>
    public void Init(EWindowSize windowSize, EBtnType btnType, string content, Action okAct, string okDesc = "",Action cancelAct = null, string cancelDesc = "",string title = "")
    {
        //已经初始化就不赋值了
        if (Frame != null)
            return;

        // Frame doubles as the initialised flag, so a second Init call returns early and never
        // adds a second listener to either button.
        m_BtnType = btnType;

        Frame = transform.Find("Frame");
        Title = Frame.Find("Title").GetComponent<TextMeshProUGUI>();
        Content = Frame.Find("Content").GetComponent<TextMeshProUGUI>();
        OKBtn = Frame.Find("Btns/OKBtn").GetComponent<Button>();
        CancelBtn = Frame.Find("Btns/CancelBtn").GetComponent<Button>();

        // Null or empty texts fall back to defaults: the title becomes 通知 and the buttons become
        // 确定 and 取消.
        Title.text = string.IsNullOrEmpty(title) ? "通知" : title;             //标题
        Content.text = content;                                                //内容
        OKBtn.GetComponentInChildren<TextMeshProUGUI>().text = string.IsNullOrEmpty(okDesc) ? "确定" :  okDesc;           //确定
        CancelBtn.GetComponentInChildren<TextMeshProUGUI>().text = string.IsNullOrEmpty(cancelDesc) ? "取消" : cancelDesc;     //取消

        //确定
        OKBtn.onClick.AddListener(() =>
        {
            okAct?.Invoke();
            Close();
        });

        //取消
        CancelBtn.onClick.AddListener(() =>
        {
            cancelAct?.Invoke();
            Close();
        });

        //只有确定按钮
        if (m_BtnType < EBtnType.DOUBLE)
        {
           CancelBtn.gameObject.SetActive(false);
        }

        //需要时间
        if (m_BtnType == EBtnType.OK_TIME || m_BtnType == EBtnType.DOUBLE_TIME_OK || m_BtnType == EBtnType.DOUBLE_TIME_CANCEL) 
        {
            // The coroutine handle is kept so OnDestroy can stop the countdown if the window goes
            // away first.
            TimeRunCor = StartCoroutine(TimeRun());
        }
    }

    /// <summary>
    /// 时间倒计时按钮
    /// </summary>
    private IEnumerator TimeRun()
    {
        // Ten-second countdown used by both branches; the label shows the truncated remainder,
        // e.g. 9.4 s left gives 确定(9), and the last frame shows (0).
        float time = 10;
        if (m_BtnType ==  EBtnType.OK_TIME || m_BtnType == EBtnType.DOUBLE_TIME_OK)
        {
            //获取按钮文本
            TextMeshProUGUI btnText = OKBtn.GetComponentInChildren<TextMeshProUGUI>();

            // The label text is read once before the loop, so each frame appends the count to the
            // original text rather than to the previous count.
            string btnStr = btnText.text;
            while (time > 0)
            {
                time -= Time.deltaTime;
                btnText.text = btnStr + "(" + (int)time + ")";
                yield return null;
            }
        
            //执行按钮对应事件
            OKBtn.onClick.Invoke();
        }

        if (m_BtnType == EBtnType.DOUBLE_TIME_CANCEL)
        {
            //获取按钮文本
            TextMeshProUGUI btnText = CancelBtn.GetComponentInChildren<TextMeshProUGUI>();
            string btnStr = btnText.text;

            while (time > 0)
            {
                time -= Time.deltaTime;
                btnText.text = btnStr + "(" + (int)time + ")";
                yield return null;
            }

            // Invoking the click runs cancelAct and then Close, exactly as a real click would.
            CancelBtn.onClick.Invoke();
        }


    }

    private void OnDestroy()
    {
        if (TimeRunCor != null)
        {
            StopCoroutine(TimeRunCor);
            TimeRunCor = null;
        }

        // Removing the listeners drops the closures that hold okAct and cancelAct.
        OKBtn.onClick.RemoveAllListeners();
        CancelBtn.onClick.RemoveAllListeners();

        Frame = null;
        Title = null;
        Content = null;
        OKBtn = null;
        CancelBtn = null;
    }

}
