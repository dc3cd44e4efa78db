/*
 * Shows one team in a battle view: its health value and a set of GamePlayerItem slots taken from
 * the PlayerContent children. SetInfo fills the slots in member order and sizes the item to its
 * content. GetPlayerItem finds a slot by role id, and SetSimpleState switches every slot and both
 * widths between a narrow and a wide layout.
 */
using System.Collections.Generic;
using Proto;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameTeamItem : MonoBehaviour
{
    private int GameTeamID;
    private List<GamePlayerItem> PlayerItemList = new List<GamePlayerItem>();

    private Text HP;
    private Transform Content;

    private void Awake()
    {
        HP = transform.Find("HP/Value").GetComponent<Text>();

        // Every slot starts hidden here.
        PlayerItemList = new List<GamePlayerItem>();
        Content = transform.Find("PlayerContent");
        for (int i = 0; i < Content.childCount; i++)
        {
            PlayerItemList.Add(Content.GetChild(i).GetComponent<GamePlayerItem>());
            PlayerItemList[i].gameObject.SetActive(false);
        }
    }

    public void SetInfo(GameTeamInfo info)
    {
        if (info == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        GameTeamID = info.GameTeamId;

        HP.text = info.CurrentHealth.ToString();

        // Member i goes to slot i; slots past the member count are left untouched.
        for (int i = 0; i < info.Members.Count; i++)
        {
            PlayerItemList[i].SetInfo(info.Members[i]);
        }

        // Copies the content size onto the item, so widths set by SetSimpleState carry over.
        gameObject.GetComponent<RectTransform>().sizeDelta = Content.GetComponent<RectTransform>().sizeDelta;
    }

    public int GetGameTeamID()
    {
        return GameTeamID;
    }

    /// <summary>
    /// Scans the slots in order and stops with null at the first slot that has no info, so only the
    /// filled leading slots are searched.
    /// </summary>
    public GamePlayerItem GetPlayerItem(long roleID)
    {
        for (int i = 0; i < PlayerItemList.Count; i++)
        {
            if (PlayerItemList[i] == null || PlayerItemList[i].GetInfo() == null)
            {
                return null;
            }
            else if (PlayerItemList[i].GetInfo().RoleId == roleID)
            {
                return PlayerItemList[i];
            }
        }

        return null;
    }

    public void ResetAllPlayerState()
    {
        for (int i = 0; i < PlayerItemList.Count; i++)
        {
            PlayerItemList[i].SetState(-1);
        }
    }

    public void SetSimpleState(bool isSimple)
    {
        for (int i = 0; i < PlayerItemList.Count; i++)
        {
            PlayerItemList[i].SetSimple(isSimple);
        }

        // Simple mode sets the content width to 110 and the item width to 120; full mode uses 270
        // and 290. Heights are kept.
        Content.GetComponent<RectTransform>().sizeDelta = new Vector2(isSimple ? 110 : 270,
            Content.GetComponent<RectTransform>().sizeDelta.y);
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(isSimple ? 120 : 290,
            gameObject.GetComponent<RectTransform>().sizeDelta.y);
    }
}
