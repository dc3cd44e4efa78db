/*
 * Opens a feature page when the attached Button is clicked, passing the inspector-set function id,
 * secondary id, and int, float and string parameters to FuncMgr.OpenFuncPage.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuncBtnHelper : MonoBehaviour
{
    /// <summary>
    /// 功能id
    /// </summary>
    public EFuncID FuncID;

    /// <summary>
    /// 二级id
    /// </summary>
    public int SecFuncID;

    /// <summary>
    /// 功能参数
    /// </summary>
    public int[] FuncIntParam;

    /// <summary>
    /// 功能参数
    /// </summary>
    public float[] FuncFloatParam;

    /// <summary>
    /// 功能参数
    /// </summary>
    public string[] FuncStringParam;

    private void OnEnable()
    {
        // The listener is added on enable and removed on disable, so repeated enabling leaves one
        // listener, not several.
        GetComponent<Button>().onClick.AddListener(OnFuncBtnClick);
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(OnFuncBtnClick);
    }

    private void OnFuncBtnClick()
    {
        MgrSingleton<FuncMgr>.Instance.OpenFuncPage(FuncID, SecFuncID, FuncIntParam, FuncFloatParam, FuncStringParam);
    }
}
