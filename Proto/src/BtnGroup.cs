/*
 * Builds a panel of buttons by cloning the template child "BtnItem" under "Btns", one clone per
 * BtnGroupData, and keeps the entries in a list so later calls can hide, show or remove them by
 * position. Init and AddBtn each look up the template lazily, because they may run before Start;
 * Start also wires the close button. Closing either deactivates the panel or destroys it,
 * depending on the flag passed to Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BtnGroupData
{
    public string Name;
    public Action OnClick;
    public GameObject Obj;

    public BtnGroupData(string name, Action onClick)
    {
        Name = name;
        OnClick = onClick;
    }
}

public class BtnGroup : BaseUI
{
    private Button CloseBtn;
    private Transform Btns;
    private GameObject BtnItem;
    private List<BtnGroupData> BtnList = new List<BtnGroupData>();
    private bool IsOnlyHide;

    private void Start()
    {
        if (Btns == null)
        {
            Btns = transform.Find("Btns");
        }

        if (BtnItem == null)
        {
            BtnItem = Btns.Find("BtnItem").gameObject;
        }

        CloseBtn = transform.Find("CloseBtn").GetComponent<Button>();
        CloseBtn.onClick.AddListener(Close);
    }

    private void OnDestroy()
    {
        BtnList = null;
        BtnItem = null;
        CloseBtn.onClick.RemoveAllListeners();
        CloseBtn = null;
    }

    public void Init(List<BtnGroupData> dataList, bool onlyHide = false)
    {
        IsOnlyHide = onlyHide;
        if (Btns == null)
        {
            Btns = transform.Find("Btns");
        }

        if (BtnItem == null)
        {
            BtnItem = Btns.Find("BtnItem").gameObject;
        }
        
        for (int i = 0; i < dataList.Count; i++)
        {
            // Copies the loop counter so each listener captures its own index; the listener reads
            // the caller's dataList at click time, not BtnList.
            int index = i;
            // Only the clone is activated, so the template can stay inactive as a hidden
            // prototype.
            dataList[i].Obj = GameObject.Instantiate(BtnItem, Btns);
            dataList[i].Obj.SetActive(true);
            dataList[i].Obj.GetComponentInChildren<Text>().text = dataList[i].Name;
            dataList[i].Obj.GetComponent<Button>().onClick.AddListener(() =>
            {
                dataList[index]?.OnClick();
            });
            // BtnList positions follow the order of addition across Init and AddBtn, e.g. two
            // buttons from Init then one from AddBtn gives indexes 0, 1, 2.
            BtnList.Add(dataList[i]);
        }
    }

    public void AddBtn(BtnGroupData data)
    {
        if (Btns == null)
        {
            Btns = transform.Find("Btns");
        }

        if (BtnItem == null)
        {
            BtnItem = Btns.Find("BtnItem").gameObject;
        }
        
        data.Obj = GameObject.Instantiate(BtnItem, Btns);
        data.Obj.SetActive(true);
        data.Obj.GetComponentInChildren<Text>().text = data.Name;
        data.Obj.GetComponent<Button>().onClick.AddListener(() =>
        {
            data.OnClick?.Invoke();
        });
        BtnList.Add(data);
    }

    public void RemoveBtn(int index)
    {
        // An index at or past the list count is ignored.
        if (index < BtnList.Count)
        {
            // Destroys the cloned button with its listener and removes the list entry. Later
            // indexes shift down by one.
            Destroy(BtnList[index].Obj);
            BtnList.RemoveAt(index);
        }
    }
    
    public void HideBtn(int index)
    {
        if (index < BtnList.Count)
        {
            BtnList[index].Obj.SetActive(false);
        }
    }
    
    public void ShowBtn(int index)
    {
        if (index < BtnList.Count)
        {
            BtnList[index].Obj.SetActive(true);
        }
    }

    public void Close()
    {
        // With onlyHide set in Init, the panel and its buttons stay alive for reuse. Otherwise the
        // whole object and its clones are destroyed.
        if (IsOnlyHide)
        {
            gameObject.SetActive(false);
            return;
        }
        
        Destroy(gameObject);
    }
}
