/*
 * Shows one row for each entry in DataMgr's GameCardLevel map, with the highest key first. Each
 * row's name, level, chip and Mul text come from the card score config, looked up by the key and
 * its stored level. The rows are the existing children of Frame/Content, collected in Awake. Rows
 * beyond the number of entries are hidden, and entries beyond the number of rows are not shown.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameCardLevelWindow : BaseUI
{
    private Transform Content;
    private Button CloseBtn;
    List<Transform> ItemList = new List<Transform>();

    private void Awake()
    {
        Content = transform.Find("Frame/Content");
        for (int i = 0; i < Content.childCount; i++)
        {
            ItemList.Add(Content.GetChild(i));
        }
        // The close button is the Button on the window's own root object, so a click on the window
        // itself closes it.
        CloseBtn = GetComponent<Button>();
    }

    private void Start()
    {
        List<int> list = MgrSingleton<DataMgr>.Instance.GameCardLevel.Keys.ToList();
        // Sort followed by Reverse gives descending keys, e.g. keys {3,1,2} become [3,2,1], so row
        // 0 shows the highest key.
        list.Sort();
        list.Reverse();
        for (int i = 0; i < ItemList.Count; i++)
        {
            if (i < list.Count)
            {
                var config = MgrSingleton<ConfigMgr>.Instance.GetCardScoreConfig(list[i], MgrSingleton<DataMgr>.Instance.GameCardLevel[list[i]]);
                ItemList[i].gameObject.SetActive(true);
                ItemList[i].Find("Name").GetComponent<TMPro.TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.Name);
                ItemList[i].Find("Level").GetComponent<TMPro.TextMeshProUGUI>().text = config.Level.ToString();
                ItemList[i].Find("Chip").GetComponent<TMPro.TextMeshProUGUI>().text = config.Chip.ToString();
                ItemList[i].Find("Mul").GetComponent<TMPro.TextMeshProUGUI>().text = config.Mulpty.ToString();
            }
            else
            {
                ItemList[i].gameObject.SetActive(false);
            }
        }
    }
    private void OnEnable()
    {
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        CloseBtn.onClick.RemoveListener(OnCloseBtnClick);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnCloseBtnClick()
    {
        Close();
    }
}
