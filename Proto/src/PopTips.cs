/*
 * Shows a floating toast: Init sets the text, shows the object and starts a coroutine that fades
 * and raises it, then closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

/// <summary>
/// 弹出提示
/// </summary>
public class PopTips : BaseUI
{
    // 背景
    private Image Background;
    // 提示文本
    private TextMeshProUGUI Content;

    private void Awake()
    {
        Background = transform.Find("Background").GetComponent<Image>();
        Content = transform.Find("Content").GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="str"></param>
    public void Init(string str)
    {
        Content.text = str;
        gameObject.SetActive(true);
        StartCoroutine(PopRun());
    }

    /// <summary>
    /// 弹出 且渐隐
    /// </summary>
    /// <returns></returns>
    private IEnumerator PopRun()
    {
        // The fade step is fixed from the first frame's deltaTime. Color.black has alpha 1 and
        // zero color channels, so subtracting it lowers only alpha. At 60 fps the step is about
        // 0.0056 per frame, roughly 180 frames from full alpha.
        Color unit = Color.black * Time.deltaTime / 3;
        while (Background.color.a > 0.01f)
        {
            Background.color -= unit;
            Content.color -= unit;
            transform.localPosition += Vector3.up * Time.deltaTime * 300;

            yield return null;
        }
        Background.color = Color.clear;
        Content.color = Color.clear;
        yield return null;

        Close();
    }
}
