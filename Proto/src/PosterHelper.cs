/*
 * Runs a poster carousel in which one poster at a time is fully visible and clickable, and every
 * two seconds it cross-fades into the next, wrapping to the first. Awake finds the LeftBtn,
 * RightBtn, IndexPoint and Imgs children and takes the first child of each container as a
 * template. Init reuses the templates and clones more, so that each image name gets one dot and
 * one clickable image, then starts RunPost at 0. PostIndex and the PostLive coroutine are shared
 * state: the arrows and dots stop the running coroutine and start RunPost at a chosen index, which
 * first resets every dot and image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 海报轮播助手类，支持自动轮播、手动左右切换、指示点跳转、图片交叉淡入淡出
/// 挂载到UI节点后，需搭配两个子节点使用：
/// 1. IndexPoint：指示点容器
/// 2. Imgs：海报图片容器
/// </summary>
public class PosterHelper : MonoBehaviour
{
    #region 私有成员变量
    /// <summary> 左切换按钮 </summary>
    public Button LeftBtn;

    /// <summary> 右切换按钮 </summary>
    public Button RightBtn;

    /// <summary> 指示点容器父节点 </summary>
    public Transform IndexPoint;

    /// <summary> 指示点模板预制 </summary>
    private GameObject PointItem;

    /// <summary> 海报图片容器父节点 </summary>
    public Transform Imgs;

    /// <summary> 图片模板预制 </summary>
    private GameObject ImgItem;

    /// <summary> 当前海报索引 </summary>
    private int PostIndex;

    /// <summary> 轮播携程引用 </summary>
    private Coroutine PostLive;

    /// <summary> 资源是否加载完成标记 </summary>
    private bool IsLoaded;

    /// <summary> 指示点按钮集合 </summary>
    private List<ButtonHelper> PointList = new();

    /// <summary> 海报图片按钮集合 </summary>
    private List<ButtonHelper> ImgList = new();
    #endregion

    #region Unity生命周期
    /// <summary>
    /// 初始化：获取挂载节点上的UI组件和模板对象
    /// </summary>
    void Awake()
    {
        LeftBtn = transform.Find("LeftBtn").GetComponent<Button>();
        RightBtn = transform.Find("RightBtn").GetComponent<Button>();

        IndexPoint = transform.Find("IndexPoint");
        // Child 0 stays as entry 0 of the list and is cloned for further entries, so the template
        // is itself the first dot; ImgItem works the same way.
        PointItem = IndexPoint.GetChild(0).gameObject;

        Imgs = transform.Find("Imgs");
        ImgItem = Imgs.GetChild(0).gameObject;
    }

    /// <summary>
    /// 每次开启面板：绑定按钮事件 + 资源加载完成后自动开启轮播
    /// </summary>
    void OnEnable()
    {
        LeftBtn.onClick.AddListener(OnLeftBtnClick);
        RightBtn.onClick.AddListener(OnRightBtnClick);

        // Unity stops a behaviour's coroutines when its object is disabled, so after the first
        // Init each enable restarts the carousel from the first poster.
        if (IsLoaded)
        {
            if (PostLive != null)
            {
                StopCoroutine(PostLive);
            }
            PostLive = StartCoroutine(RunPost(0));
        }
    }

    /// <summary>
    /// 每次关闭面板：移除按钮事件 + 停止轮播携程
    /// </summary>
    void OnDisable()
    {
        LeftBtn.onClick.RemoveListener(OnLeftBtnClick);
        RightBtn.onClick.RemoveListener(OnRightBtnClick);

        if (PostLive != null)
        {
            StopCoroutine(PostLive);
        }
    }
    #endregion

    #region 初始化 & 核心轮播
    /// <summary>
    /// 海报初始化：创建指示点、海报图片，绑定交互事件
    /// </summary>
    /// <param name="imgList">海报图片资源名列表</param>
    /// <param name="callbackList">每张海报的回调函数列表</param>
    /// <param name="argsList">每张海报的回调参数列表</param>
    public void Init(List<string> imgList, List<Action<object[]>> callbackList, List<object[]> argsList)
    {
        // 销毁多余的指示点，只保留第一个作为模板
        for (int i = 1; i < PointList.Count; i++)
        {
            // The loop starts at 1 because entry 0 is the template, which is never destroyed and
            // only has its callback cleared.
            PointList[i].ClearClickCallback();
            Destroy(PointList[i].gameObject);
        }
        PointList.Clear();
        PointList.Add(PointItem.GetComponent<ButtonHelper>());
        PointList[0].ClearClickCallback();

        // 销毁多余的海报图片，只保留第一个作为模板
        for (int i = 1; i < ImgList.Count; i++)
        {
            ImgList[i].ClearClickCallback();
            Destroy(ImgList[i].gameObject);
        }
        ImgList.Clear();
        ImgList.Add(ImgItem.GetComponent<ButtonHelper>());
        ImgList[0].ClearClickCallback();

        // 动态生成海报 & 指示点
        for (int i = 0; i < imgList.Count; i++)
        {
            // This is a per-iteration copy, so each load callback captures its own index rather
            // than the shared loop variable.
            int index = i;

            // 生成指示点
            if (index >= PointList.Count)
            {
                var obj = Instantiate(PointItem, IndexPoint);
                PointList.Add(obj.GetComponent<ButtonHelper>());
            }
            PointList[index].gameObject.SetActive(true);
            // Child 0 of a dot is its selected marker, and RunPost turns it on for the current
            // poster only.
            PointList[index].transform.GetChild(0).gameObject.SetActive(false);
            // OnIndexClick casts args[0] to int, so the dot's index must reach it as the first
            // argument.
            PointList[index].SetNormalClickCallback(OnIndexClick, index);

            // 生成海报图片
            if (index >= ImgList.Count)
            {
                var obj = Instantiate(ImgItem, Imgs);
                ImgList.Add(obj.GetComponent<ButtonHelper>());
            }
            ImgList[index].gameObject.SetActive(true);
            // Images start fully transparent until RunPost makes the current one opaque.
            ImgList[index].gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);

            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.activity", imgList[index],
                (sp) => { ImgList[index].gameObject.GetComponent<Image>().sprite = sp; });

            // callbackList and argsList are read at each image index, so both must be at least as
            // long as imgList.
            ImgList[index].SetNormalClickCallback(callbackList[index], argsList[index]);
        }

        // 启动轮播
        if (PostLive != null)
        {
            StopCoroutine(PostLive);
        }
        PostLive = StartCoroutine(RunPost(0));
        IsLoaded = true;
    }

    /// <summary>
    /// 轮播核心携程：负责自动播放、图片交叉淡入淡出效果
    /// </summary>
    IEnumerator RunPost(int index)
    {
        // 初始化全部透明 & 隐藏指示选中
        for (int i = 0; i < PointList.Count; i++)
        {
            PointList[i].transform.GetChild(0).gameObject.SetActive(false);
            // Raycasts are off on hidden posters, so only the visible poster takes clicks.
            ImgList[i].gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            ImgList[i].gameObject.GetComponent<Image>().raycastTarget = false;
        }

        // The two-second wait is counted after each fade finishes.
        WaitForSeconds wait = new WaitForSeconds(2);
        PostIndex = index;
        PointList[PostIndex].transform.GetChild(0).gameObject.SetActive(true);
        ImgList[PostIndex].gameObject.GetComponent<Image>().color = Color.white;
        ImgList[PostIndex].gameObject.GetComponent<Image>().raycastTarget = true;

        // 只有一张图片，直接结束不轮播
        if (PointList.Count <= 1)
        {
            // A single poster stays shown and the coroutine ends; clearing PostLive makes later
            // calls skip StopCoroutine.
            PostLive = null;
            yield break;
        }

        // Only the alpha channel of temp is non-zero, so each frame moves alpha by deltaTime. The
        // fade from 1 down to 0.01 takes about one second, while the next image rises by the same
        // amount.
        Color temp = new Color(0, 0, 0, 1);
        while (true)
        {
            yield return wait;

            // 计算下一张轮播索引
            int nextIndex = PostIndex + 1;
            if (nextIndex >= PointList.Count)
            {
                nextIndex = 0;
            }

            var curImage = ImgList[PostIndex].gameObject.GetComponent<Image>();
            var nextImage = ImgList[nextIndex].gameObject.GetComponent<Image>();

            // 交叉淡入淡出过渡
            while (curImage.color.a > 0.01f)
            {
                curImage.color -= temp * Time.deltaTime;
                nextImage.color += temp * Time.deltaTime;
                yield return null;
            }

            // 切换指示点、锁定点击
            nextImage.color = Color.white;
            // After the fade the marker and the raycast target move to the new poster, and
            // PostIndex advances so the next wait starts from it.
            PointList[PostIndex].transform.GetChild(0).gameObject.SetActive(false);
            PointList[nextIndex].transform.GetChild(0).gameObject.SetActive(true);

            ImgList[PostIndex].gameObject.GetComponent<Image>().raycastTarget = false;
            ImgList[nextIndex].gameObject.GetComponent<Image>().raycastTarget = true;

            PostIndex = nextIndex;
        }
    }
    #endregion

    #region 按钮交互事件
    /// <summary> 左按钮：上一张 </summary>
    void OnLeftBtnClick()
    {
        if (PostLive != null)
        {
            StopCoroutine(PostLive);
        }
        // At the first poster the carousel wraps to the last one; for example, with 4 posters,
        // pressing left at 0 starts RunPost(3).
        if (PostIndex > 0)
        {
            PostLive = StartCoroutine(RunPost(PostIndex - 1));
        }
        else
        {
            PostLive = StartCoroutine(RunPost(ImgList.Count - 1));
        }
    }

    /// <summary> 右按钮：下一张 </summary>
    void OnRightBtnClick()
    {
        if (PostLive != null)
        {
            StopCoroutine(PostLive);
        }
        // At the last poster the carousel wraps to 0.
        if (PostIndex < (ImgList.Count - 1))
        {
            PostLive = StartCoroutine(RunPost(PostIndex + 1));
        }
        else
        {
            PostLive = StartCoroutine(RunPost(0));
        }
    }

    /// <summary> 指示点按钮：直接跳转指定图片 </summary>
    void OnIndexClick(object[] args)
    {
        int index = (int)args[0];
        // Clicking the dot of the poster already shown returns early, so the timer is not
        // restarted.
        if (PostIndex == index)
        {
            return;
        }
        if (PostLive != null)
        {
            StopCoroutine(PostLive);
        }
        PostLive = StartCoroutine(RunPost((int)args[0]));
    }
    #endregion
}
