/*
 * Settings panel for the player's role ID, screen mode, resolution, frame-rate cap and two volume
 * sliders. Awake looks up the widgets once by path. OnEnable fills them from LocalSetting without
 * firing change events and only then adds the listeners, which OnDisable removes again. Each
 * change handler writes its value back through LocalSetting and applies it at once to the screen,
 * to Application.targetFrameRate or to SoundMgr. On PC the screen controls can be edited; on other
 * platforms the mode and resolution are locked to the current window and the FPS list is rebuilt
 * in code.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : BaseUI
{
    private Transform Content;
    private Transform PlayerInfo;
    private TextMeshProUGUI PlayerRoleID;
    private Button PlayerCopyBtn;
    private Transform ScreenInfo;
    private TMP_Dropdown ScreenDrop;
    private TMP_Dropdown ScreenPixelDrop;
    private TMP_Dropdown ScreenFpsDrop;
    private Transform SoundInfo;
    private Slider BGMVolume;
    private TextMeshProUGUI BGMValue;
    private Slider EffectVolume;
    private TextMeshProUGUI EffectValue;
    private Button CloseBtn;

    /// <summary>
    /// Filled from Screen.resolutions in OnEnable, on PC only; the dropdown holds the filtered
    /// strings, not indexes into this array.
    /// </summary>
    private Resolution[] Resolutions;

    private void Awake()
    {
        // All lookups use fixed hierarchy paths; if a child is renamed, Find returns null and the
        // next call on it throws.
        Content = transform.Find("Frame/Scroll/View/Content");

        // Player
        PlayerInfo = Content.Find("PlayerInfo");
        PlayerRoleID = PlayerInfo.Find("Content/RoleID/Value/Text").GetComponent<TextMeshProUGUI>();
        PlayerCopyBtn = PlayerInfo.Find("Content/RoleID/CopyBtn").GetComponent<Button>();

        // Screen
        ScreenInfo = Content.Find("ScreenInfo");
        ScreenDrop = ScreenInfo.Find("Content/Screen/Dropdown").GetComponent<TMP_Dropdown>();
        ScreenPixelDrop = ScreenInfo.Find("Content/Pixel/Dropdown").GetComponent<TMP_Dropdown>();
        ScreenFpsDrop = ScreenInfo.Find("Content/FPS/Dropdown").GetComponent<TMP_Dropdown>();

        // Sound
        SoundInfo = Content.Find("SoundInfo");
        BGMVolume = SoundInfo.Find("Content/BGM/Slider").GetComponent<Slider>();
        BGMValue = SoundInfo.Find("Content/BGM/Value").GetComponent<TextMeshProUGUI>();
        EffectVolume = SoundInfo.Find("Content/Effect/Slider").GetComponent<Slider>();
        EffectValue = SoundInfo.Find("Content/Effect/Value").GetComponent<TextMeshProUGUI>();

        CloseBtn = transform.Find("Frame/CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        // The role row is shown only when player data is loaded and its RoleId is non-zero.
        if(MgrSingleton<DataMgr>.Instance.PlayerData != null && MgrSingleton<DataMgr>.Instance.PlayerData.RoleId != 0)
        {
            PlayerInfo.gameObject.SetActive(true);
            PlayerRoleID.text = MgrSingleton<DataMgr>.Instance.PlayerData.RoleId.ToString();
        }
        else
        {
            PlayerInfo.gameObject.SetActive(false);
        }
        if(Environment.Platform == EPlatform.PC)
        {
            ScreenInfo.gameObject.SetActive(true);
            // 全屏
            int iScreenIndex = LocalSetting.GetGlobalInt("SCREEN_FULL", 2);
            ScreenDrop.SetValueWithoutNotify(iScreenIndex);
            //分辨率
            string strResCurr;
            Resolutions = Screen.resolutions;
            System.Collections.Generic.List<string> lstRes = new System.Collections.Generic.List<string>();
            for (int i = 0; i < Resolutions.Length; i++)
            {
                //筛选16:9且宽度不小于1280的分辨率
                if(Resolutions[i].width >= 1280 && Resolutions[i].width * 9 == Resolutions[i].height * 16)
                {
                    strResCurr = string.Format("{0}x{1}", Resolutions[i].width, Resolutions[i].height);
                    // The same size can appear more than once, e.g. at several refresh rates, so
                    // duplicates are skipped.
                    if(!lstRes.Contains(strResCurr))
                        lstRes.Add(strResCurr);
                }
            }
            ScreenPixelDrop.ClearOptions();
            ScreenPixelDrop.AddOptions(lstRes);
            //设置当前分辨率选项
            int iIndex = lstRes.FindIndex((string r) => { return r == LocalSetting.GetGlobalString("SCREEN_SIZE"); });
            if(iIndex != -1)
            {
                ScreenPixelDrop.SetValueWithoutNotify(iIndex);
            }
            else
            {
                SetPixelDropSelection(Display.main.systemWidth, Display.main.systemHeight);
            }
            // Only exclusive full screen lets the player choose a resolution, which matches what
            // OnScreenChanged does on later changes.
            ScreenPixelDrop.interactable = iScreenIndex == 0;
            // The dropdown template height grows with the list at 60 per option plus 20, e.g. 4
            // options give 260.
            ScreenPixelDrop.template.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lstRes.Count * 60 + 20);
            //FPS
            int fps = LocalSetting.GetGlobalInt("SCREEN_FPS", -1);
            // On PC the dropdown keeps its existing options, and the saved cap maps to an index:
            // -1 to 0, 30 to 1, 60 to 2 and 120 to 3. Any other stored value shows index 0.
            switch(fps)
            {
                case -1:
                    ScreenFpsDrop.SetValueWithoutNotify(0);
                    break;
                case 30:
                    ScreenFpsDrop.SetValueWithoutNotify(1);
                    break;
                case 60:
                    ScreenFpsDrop.SetValueWithoutNotify(2);
                    break;
                case 120:
                    ScreenFpsDrop.SetValueWithoutNotify(3);
                    break;
                default:
                    ScreenFpsDrop.SetValueWithoutNotify(0);
                    break;
            }
        }
        else
        {
            ScreenDrop.SetValueWithoutNotify(2);//窗口
            // Off PC the mode dropdown is shown but fixed on windowed, and the resolution list
            // holds only the current window size.
            ScreenDrop.interactable = false;
            //替换成当前分辨率
            ScreenPixelDrop.ClearOptions();
            ScreenPixelDrop.AddOptions(new System.Collections.Generic.List<TMP_Dropdown.OptionData>()
            {
                new TMP_Dropdown.OptionData(Screen.width + "x" + Screen.height)
            });
            ScreenPixelDrop.SetValueWithoutNotify(0);
            ScreenPixelDrop.interactable = false;
            //FPS选项替换为移动端选择
            ScreenFpsDrop.ClearOptions(); 
            // These four options follow the order that OnScreenFpsChanged expects (unlimited, 30,
            // 60, 120), so the index and the stored value stay in step.
            ScreenFpsDrop.AddOptions(new System.Collections.Generic.List<TMP_Dropdown.OptionData>
            {
                new TMP_Dropdown.OptionData("无限制"),
                new TMP_Dropdown.OptionData("30"),
                new TMP_Dropdown.OptionData("60"),
                new TMP_Dropdown.OptionData("120")
            });
            int fps = LocalSetting.GetGlobalInt("SCREEN_FPS", -1);
            switch (fps)
            {
                case -1:
                    ScreenFpsDrop.SetValueWithoutNotify(0);
                    break;
                case 30:
                    ScreenFpsDrop.SetValueWithoutNotify(1);
                    break;
                case 60:
                    ScreenFpsDrop.SetValueWithoutNotify(2);
                    break;
                case 120:
                    ScreenFpsDrop.SetValueWithoutNotify(3);
                    break;
                default:
                    ScreenFpsDrop.SetValueWithoutNotify(0);
                    break;
            }
        }

        // 声音
        BGMVolume.value = LocalSetting.GetGlobalFloat("BGM_VOLUME", 1) * 100;
        BGMValue.text = string.Format("{0}", (int)BGMVolume.value);
        EffectVolume.value = LocalSetting.GetGlobalFloat("EFFECT_VOLUME", 1) * 100;
        EffectValue.text = string.Format("{0}", (int)EffectVolume.value);


        // Listeners are added only after every widget is filled, and ClearListener removes each
        // one on disable, so repeated opens never stack handlers.
        AddListener();
    }

    private void OnDisable()
    {
        ClearListener();
    }

    private void Update()
    {
        // Each frame, while a dropdown list is open, its child canvas and the click blocker under
        // CanvasRoot are moved to the Popup sorting layer.
        if(ScreenDrop.transform.Find("Dropdown List") != null)
        {
            ScreenDrop.transform.Find("Dropdown List").GetComponent<Canvas>().sortingLayerName = "Popup";//修复下拉框层级
        }
        if (ScreenPixelDrop.transform.Find("Dropdown List") != null)
        {
            ScreenPixelDrop.transform.Find("Dropdown List").GetComponent<Canvas>().sortingLayerName = "Popup";//修复下拉框层级
        }
        if (ScreenFpsDrop.transform.Find("Dropdown List") != null)
        {
            ScreenFpsDrop.transform.Find("Dropdown List").GetComponent<Canvas>().sortingLayerName = "Popup";//修复下拉框层级
        }

        if (GameObject.Find("CanvasRoot").transform.Find("Blocker") !=  null)
        {
            GameObject.Find("CanvasRoot").transform.Find("Blocker").GetComponent<Canvas>().sortingLayerName = "Popup";
        }
    }

    private void AddListener()
    {
        PlayerCopyBtn.onClick.AddListener(OnPlayerCopyBtnClick);
        ScreenDrop.onValueChanged.AddListener(OnScreenChanged);
        ScreenPixelDrop.onValueChanged.AddListener(OnScreenPixelChanged);
        ScreenFpsDrop.onValueChanged.AddListener(OnScreenFpsChanged);
        BGMVolume.onValueChanged.AddListener(OnBGMVolumeChanged);
        EffectVolume.onValueChanged.AddListener(OnEffectVolumeChanged);
        CloseBtn.onClick.AddListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void ClearListener()
    {
        PlayerCopyBtn.onClick.RemoveListener(OnPlayerCopyBtnClick);
        ScreenDrop.onValueChanged.RemoveListener(OnScreenChanged);
        ScreenPixelDrop.onValueChanged.RemoveListener(OnScreenPixelChanged);
        ScreenFpsDrop.onValueChanged.RemoveListener(OnScreenFpsChanged);
        BGMVolume.onValueChanged.RemoveListener(OnBGMVolumeChanged);
        EffectVolume.onValueChanged.RemoveListener(OnEffectVolumeChanged);
        CloseBtn.onClick.RemoveListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnScreenChanged(int index)
    {
        // Every branch also saves its size as SCREEN_SIZE through ApplyResolution, so exclusive
        // full screen always starts at 1280x720 and the other modes start at the display's native
        // size.
        LocalSetting.SaveGlobalInt("SCREEN_FULL", index);
        switch(index)
        {
            case 0:
                ApplyResolution(1280, 720, FullScreenMode.ExclusiveFullScreen);
                ScreenPixelDrop.interactable = true;
                break;
            case 1:
                ApplyResolution(Display.main.systemWidth, Display.main.systemHeight, FullScreenMode.FullScreenWindow);
                ScreenPixelDrop.interactable = false;
                break;
            default:
                ApplyResolution(Display.main.systemWidth, Display.main.systemHeight, FullScreenMode.Windowed);
                ScreenPixelDrop.interactable = false;
                break;
        }
    }

    private void OnScreenPixelChanged(int index)
    {
        string str = ScreenPixelDrop.options[index].text;
        // Options are WxH strings, e.g. 1920x1080 splits into 1920 and 1080; a picked resolution
        // is always applied in exclusive full screen.
        int iWidth = int.Parse(str.Split("x")[0]);
        int iHeight = int.Parse(str.Split("x")[1]);
        ApplyResolution(iWidth, iHeight, FullScreenMode.ExclusiveFullScreen);
    }

    private void ApplyResolution(int width, int height, FullScreenMode mode)
    {
        // Saved as WxH so that OnEnable can find it again among the dropdown's option texts.
        LocalSetting.SaveGlobalString("SCREEN_SIZE", string.Format("{0}x{1}", width, height));

        Screen.SetResolution(width, height, mode); //切换分辨率
        Environment.SetScreenSize(new Vector2(width, height));        //通知主项目
        Environment.RefreshCanvasMatch(width, height);        //通知CanvasMatch
        Camera uiCam = MgrSingleton<CameraMgr>.Instance.GetCamera(ECamType.UI);//刷新Canvas摄像机属性保证UI显示比例
        // The UI camera follows the new size: orthographicSize is 5 scaled by the ratio that
        // Environment reports, and aspect is width over height, e.g. 1920/1080 ≈ 1.78.
        uiCam.orthographicSize = 5f * Environment.GetScreenRatioY();
        uiCam.aspect = width / (float)height;
        // The selection is set without notify, so OnScreenPixelChanged is not re-entered for the
        // resolution just applied.
        SetPixelDropSelection(width, height);
    }

    private void SetPixelDropSelection(int width, int height)
    {
        var options = ScreenPixelDrop.options;
        // An empty list, e.g. when no 16:9 resolution is 1280 wide or more, leaves the selection
        // unchanged.
        if (options.Count == 0)
            return;
        // 优先精确匹配
        string target = $"{width}x{height}";
        int idx = options.FindIndex(o => o.text == target);
        if (idx == -1)
        {
            // 无精确匹配，找宽高差之和最小的选项
            int minDiff = int.MaxValue;
            idx = options.Count - 1; // 默认最后一项
            for (int i = 0; i < options.Count; i++)
            {
                var parts = options[i].text.Split('x');
                int w = int.Parse(parts[0]);
                int h = int.Parse(parts[1]);
                // For 1366x768 with options 1280x720 and 1600x900 there is no exact match. The
                // sums are 86+48 = 134 and 234+132 = 366, so 1280x720 is picked. Ties keep the
                // earlier option because the test is strictly less than.
                int diff = Mathf.Abs(w - width) + Mathf.Abs(h - height);
                if (diff < minDiff)
                {
                    minDiff = diff;
                    idx = i;
                }
            }
        }
        ScreenPixelDrop.SetValueWithoutNotify(idx);
    }

    private void OnScreenFpsChanged(int index)
    {       
        // The index maps to the cap as in OnEnable; any index above 2 falls into the 120 branch.
        if(index == 0)
        {
            LocalSetting.SaveGlobalInt("SCREEN_FPS", -1);   //解除帧率限制
            Application.targetFrameRate = -1;
        }   
        else if(index == 1)
        {
            LocalSetting.SaveGlobalInt("SCREEN_FPS", 30);
            Application.targetFrameRate = 30;
        }
        else if(index == 2)
        {
            LocalSetting.SaveGlobalInt("SCREEN_FPS", 60);
            Application.targetFrameRate = 60;
        }
        else
        {
            LocalSetting.SaveGlobalInt("SCREEN_FPS", 120);
            Application.targetFrameRate = 120;
        }
    }

    private void OnBGMVolumeChanged(float volume)
    {
        // The label truncates, e.g. 42.7 shows as 42, while the stored and applied volume keeps
        // the fraction, 0.427.
        BGMValue.text = string.Format("{0}", (int)volume);
        LocalSetting.SaveGlobalFloat("BGM_VOLUME", volume / 100);
        MgrSingleton<SoundMgr>.Instance.SetBGMVolume(volume / 100);
    }

    private void OnEffectVolumeChanged(float volume)
    {
        EffectValue.text = string.Format("{0}", (int)volume);
        LocalSetting.SaveGlobalFloat("EFFECT_VOLUME", volume / 100);
        MgrSingleton<SoundMgr>.Instance.SetEffectVolume(volume / 100);
    }

    private void OnPlayerCopyBtnClick()
    {
        // Copies the label text, so the clipboard gets whatever OnEnable last wrote there.
        GUIUtility.systemCopyBuffer = PlayerRoleID.text;
        MgrSingleton<UIMgr>.Instance.PopLine("已复制到粘贴板");
    }
}
