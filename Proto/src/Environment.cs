/*
 * Holds process-wide settings: a fixed run mode, platform and channel, the current language, and
 * the screen size used to scale the UI. Setting Language pushes the change to every LocalizHelper
 * in m_LocalizationList. The screen-ratio getters fill in the size from the current resolution
 * when it has not been set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Environment
{
    public const string APP_ID_PC = "com.fenrilia.legendglitcher";
    public const string APP_ID_ANDROID = "com.fenrilia.legendglitcher";
    public const string APP_ID_IOS = "com.fenrilia.legendglitcher";

    static ERunMode m_RunMode = ERunMode.Release;
    public static ERunMode RunMode { get { return m_RunMode; } }
    static EPlatform m_Platform = EPlatform.PC;
    public static EPlatform Platform { get { return m_Platform; } }
    static EChannel m_Channel = EChannel.Test;
    public static EChannel Channel { get { return m_Channel; } }
    static ELanguage m_Language = ELanguage.Chinese;


    //运行器后台显示的时间格式： 年月日 时分秒 毫秒
    public static string CustomTimeFormat = "YYYY-MM-DD-HH-mm-ss-ms";


    
    
    public static ELanguage Language
    {
        get
        {
            return m_Language;
        }
        set
        {
            // Setting the same language again does nothing, so helpers are notified only on an
            // actual change.
            if(m_Language != value)
            {
                m_Language = value;
                foreach(LocalizHelper helper in m_LocalizationList)
                {
                    helper.OnLanguageChanged();
                }
            }
        }
    }
    
    

    static Vector2 m_ScreenSize;
    public static Vector2 ScreenSize { get { return m_ScreenSize; } }
    public static void SetScreenSize(Vector2 size)
    {
        m_ScreenSize = size;
    }
    /// <summary>
    /// Ratio against a 1920-pixel reference width; a width of 2560 gives about 1.333. If either
    /// dimension is still zero, both are taken from Screen.currentResolution, which overwrites any
    /// partial value set earlier.
    /// </summary>
    public static float GetScreenRatioX()
    {
        if(m_ScreenSize.x == 0 || m_ScreenSize.y==0)
        {
            m_ScreenSize = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
        }
        return m_ScreenSize.x / 1920f;
    }
    public static float GetScreenRatioY()
    {
        if (m_ScreenSize.x == 0 || m_ScreenSize.y == 0)
        {
            m_ScreenSize = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
        }
        return m_ScreenSize.y / 1080f;
    }  

    /// <summary>
    /// A helper must be added here to receive OnLanguageChanged; nothing in this class adds or
    /// removes entries.
    /// </summary>
    public static List<LocalizHelper> m_LocalizationList = new List<LocalizHelper>();
      
    

    public static void RefreshCanvasMatch(int width, int height)
    {
        GameObject canvasObj = GameObject.Find("CanvasRoot");
        if (canvasObj == null)
            return;

        var scaler = canvasObj.GetComponent<UnityEngine.UI.CanvasScaler>();
        if(scaler != null)
        {
            // Compares aspect ratios by cross-multiplying instead of dividing. 2560x1080 gives
            // 23040 >= 17280, so the scaler matches height; 1024x768 gives 9216 < 12288, so it
            // matches width.
            if(width*9 >= height*16)//宽高比大于等于16:9
            {
                scaler.matchWidthOrHeight = 1f;
            }
            else
            {
                scaler.matchWidthOrHeight = 0f;
            }
        }
    }
}
