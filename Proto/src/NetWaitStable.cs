/*
 * Shows a network-wait overlay that escalates over time. On enable everything is hidden; after 2
 * seconds the black layer and description appear, and after 10 seconds a button appears that loads
 * the Logo scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 网络转动提示界面
/// </summary>
public class NetWaitStable : BaseUI
{
    // 黑屏
    private GameObject Black;
    // 关闭提示
    private GameObject Desc;
    // 重新登陆按钮
    private Button LogoSceneBtn;

    private float WaitTime = 0f;

    
    private void Awake()
    {
        Black = transform.Find("Black").gameObject;
        Desc = transform.Find("Desc").gameObject;
        LogoSceneBtn = transform.Find("LoginSceneBtn").GetComponent<Button>();
        LogoSceneBtn.onClick.AddListener(OnClickLogoSceneBtn);
    }

    private void OnEnable()
    {
        WaitTime = 0f;
        Black.SetActive(false);
        Desc.SetActive(false);
        LogoSceneBtn.gameObject.SetActive(false);
    }

    private void Update()
    {
        // Counting stops once WaitTime reaches 10, which is past both thresholds, so it does not
        // keep growing while the overlay stays open.
        if (WaitTime < 10f)
        {
            WaitTime += Time.deltaTime;
        }

        if (WaitTime > 2f && !Black.activeInHierarchy)
        {
            Black.SetActive(true);
            Desc.SetActive(true);
        }

        if (WaitTime > 10f && !LogoSceneBtn.gameObject.activeInHierarchy)
        {
            LogoSceneBtn.gameObject.SetActive(true);
        }
    }

    private void OnDestroy()
    {
		WaitTime = 0f;
        Black = null;
		Desc = null;
        LogoSceneBtn.onClick.RemoveListener(OnClickLogoSceneBtn);
        LogoSceneBtn = null;
    }

    /// <summary>
    /// 重新登陆按钮点击，返回登录场景
    /// </summary>
    private void OnClickLogoSceneBtn()
    {
        MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Logo);
    }
}
