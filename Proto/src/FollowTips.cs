/*
 * A tooltip that follows the pointer position on the canvas every frame. It sizes its frame to the
 * text plus padding and offsets itself so it grows away from the pointer. It stays invisible until
 * 0.1 s after being enabled. SetInfo wraps the text into lines of at most 20 characters.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class FollowTips : BaseUI
{
    private RectTransform FrameRect;
    private CanvasGroup Canvas;
    private Text Content;
    private RectTransform ContentRect;

    private float TimeCount;

    private void Awake()
    {
        FrameRect = transform.GetComponent<RectTransform>();
        Canvas = FrameRect.GetComponent<CanvasGroup>();
        Content = FrameRect.Find("Content").GetComponent<Text>();
        ContentRect = Content.rectTransform;
    }

    private void OnEnable()
    {
        Canvas.alpha = 0;
        TimeCount = 0;
        // Parks the tooltip far outside the visible canvas at (10000, 10000) until Update moves
        // it.
        transform.localPosition = Vector2.one * 10000;
    }

    private void OnDisable()
    {
        Canvas.alpha = 0;
        TimeCount = 0;
        Content.text = "";
        ContentRect.sizeDelta = Vector2.zero;
        FrameRect.sizeDelta = Vector2.zero;
        transform.localPosition = Vector2.one * 10000;
    }

    private void Update()
    {
        // Adds 10 units of padding on each side, e.g. content of 200×40 gives a 220×60 frame.
        FrameRect.sizeDelta = ContentRect.sizeDelta + Vector2.one * 20;

        var pos = UIMgr.Instance.GetPosOnCanvas();
        transform.localPosition = new Vector3(pos.x, pos.y, 0);

        // Pointers right of x = -800 get the tip shifted left by half its width; pointers further
        // left get it shifted right.
        if (transform.localPosition.x > -800)
        {
            transform.localPosition += Vector3.left * FrameRect.sizeDelta.x / 2;
        }
        else
        {
            transform.localPosition += Vector3.right * FrameRect.sizeDelta.x / 2;
        }

        // Below the canvas centre the tip shifts up by half its height, otherwise down.
        if (FrameRect.localPosition.y < 0)
        {
            transform.localPosition += Vector3.up * FrameRect.sizeDelta.y / 2;
        }
        else
        {
            transform.localPosition += Vector3.down * FrameRect.sizeDelta.y / 2;
        }

        TimeCount += Time.deltaTime;
        if (TimeCount > 0.1f)
        {
            // The large negative value keeps the counter from passing 0.1 again, so alpha is set
            // only once until OnEnable resets it.
            TimeCount = -999999f;
            Canvas.alpha = 1;
        }
    }

    public void SetInfo(string text, Vector3 pos)
    {
        var sb = new StringBuilder();

        int chartCount = 0;
        for (int i = 0; i < text.Length; i++)
        {
            sb.Append(text[i]);
            chartCount++;

            // Inserts a newline after every 20 characters, e.g. 45 characters become lines of 20,
            // 20 and 5. Text of exactly 20 characters ends with a newline.
            if (chartCount >= 20)
            {
                sb.Append("\n");
                chartCount = 0;
            }
        }

        Content.text = sb.ToString();
    }
}
