/*
 * Shows a paged help image for the current game mode, loading one sprite per page from a path
 * built from the mode and the page number. Awake derives the mode from the game model and reads
 * the page count from the match config. OnEnable loads the current page and wires the buttons. The
 * previous and next handlers step the page, refresh which arrows are visible, then load the new
 * sprite. Listeners are added on enable and removed on disable, so each show and hide cycle keeps
 * exactly one set of handlers.
 */
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class GameHelpPanel : BaseUI
{
    /// <summary>
    /// One-based page number. OnEnable does not reset it, so reopening the same panel shows the
    /// page that was last viewed.
    /// </summary>
    private int PageIndex = 1;
    /// <summary>
    /// The initial 9 is overwritten in Awake by the config's HelpCount.
    /// </summary>
    private int MaxPage = 9;
    private Image Img;
    private Button LastBtn;
    private Button NextBtn;
    private Button CloseBtn;

    private int ModeID;
    private void Awake()
    {
        Img = transform.Find("Main/Img").GetComponent<Image>();
        LastBtn = transform.Find("Main/LastBtn").GetComponent<Button>();
        NextBtn = transform.Find("Main/NextBtn").GetComponent<Button>();
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
        // Integer division keeps only the thousands part, e.g. a game model of 2003 gives mode 2.
        // Every model in the same thousand therefore shares one set of help images.
        ModeID = MgrSingleton<DataMgr>.Instance.GameModel / 1000;
        MaxPage = MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(MgrSingleton<DataMgr>.Instance.GameModel).HelpCount;
    }

    private void OnEnable()
    {
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Help/help_{0}_{1}.png", ModeID, PageIndex), delegate (Sprite sp)
        {
            // The load is asynchronous and may finish after the panel is destroyed. Unity's
            // overloaded == makes this == null true for a destroyed object, so the callback stops
            // instead of touching a dead Image.
            if (this == null || Img == null)
            {
                return;
            }
            if (sp != null)
            {
                Img.sprite = sp;
                Img.color = Color.white;
            }
            else
            {
                Log.Error("help_{0}_{1}.png not found", ModeID, PageIndex);
            }
        });
        LastBtn.onClick.AddListener(OnLastBtnClick);
        NextBtn.onClick.AddListener(OnNextBtnClick);
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        RefreshBtnState();
    }

    private void OnDisable()
    {
        LastBtn.onClick.RemoveListener(OnLastBtnClick);
        NextBtn.onClick.RemoveListener(OnNextBtnClick);
        CloseBtn.onClick.RemoveListener(OnCloseBtnClick);
    }

    /// <summary>
    /// The arrows are hidden at the ends rather than clamped in the handlers. That keeps PageIndex
    /// within 1..MaxPage as long as clicks only come from these buttons. For example, with MaxPage
    /// 3 on page 3 only the previous arrow shows.
    /// </summary>
    private void RefreshBtnState()
    {
        LastBtn.gameObject.SetActive(PageIndex > 1);
        NextBtn.gameObject.SetActive(PageIndex < MaxPage);
    }

    private void OnLastBtnClick()
    {
        // The page changes before the load starts. The callback reads PageIndex when it runs, so
        // its error log reports the page current at that moment.
        PageIndex--;
        RefreshBtnState();
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Help/help_{0}_{1}.png", ModeID, PageIndex), delegate (Sprite sp)
        {
            if (this == null || Img == null)
            {
                return;
            }
            if (sp != null)
            {
                Img.sprite = sp;
                Img.color = Color.white;
            }
            else
            {
                Log.Error("help_{0}_{1}.png not found", ModeID, PageIndex);
            }
        });
    }

    private void OnNextBtnClick()
    {
        PageIndex++;
        RefreshBtnState();
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Help/help_{0}_{1}.png", ModeID, PageIndex), delegate (Sprite sp)
        {
            if (this == null || Img == null)
            {
                return;
            }
            if (sp != null)
            {
                Img.sprite = sp;
                Img.color = Color.white;
            }
            else
            {
                Log.Error("help_{0}_{1}.png not found", ModeID, PageIndex);
            }
        });
    }

    private void OnCloseBtnClick()
    {
        Close();
    }
}
