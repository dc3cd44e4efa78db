/*
 * Shows the buffs granted after a route choice, using three fixed slots under Content. SetInfo
 * hides every slot, then for each buff id reveals the slot at the same position. It fills that
 * slot's description from the buff config and loads its icon asynchronously. A click on the window
 * or Esc closes it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameLevelRouteBuffResultWindow : BaseUI
{
    private List<Transform> ResultList = new List<Transform>();
    private Button CloseBtn;
    private void Awake()
    {
        ResultList.Add(transform.Find("Content/1"));
        ResultList.Add(transform.Find("Content/2"));
        ResultList.Add(transform.Find("Content/3"));
        CloseBtn = gameObject.GetComponent<Button>();
    }

    private void OnEnable()
    {
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    public void SetInfo(Proto.F2C_LevelRouteSelect info)
    {
        // Hiding everything first keeps slots from a previous call from showing when the new
        // message has fewer buffs.
        for (int i = 0; i < ResultList.Count; i++)
        {
            ResultList[i].gameObject.SetActive(false);
        }
        // Slots are matched by position in BuffId, so the message must carry at most three ids.
        // Each id also needs a buff config, since config is used without a null check.
        for (int i = 0; i < info.BuffId.Count; i++)
        {
            int index = i;
            // Each iteration captures its own slot transform, so every icon callback writes into
            // the slot it was started for.
            Transform trans = ResultList[index];
            trans.gameObject.SetActive(true);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Buff/buff_icon_{0}.png", info.BuffId[index]), delegate (Sprite sp) 
            {
                if (sp != null)
                {
                    trans.Find("Icon").GetComponent<Image>().sprite = sp;
                    trans.Find("Icon").GetComponent<Image>().color = Color.white;
                }
            });
            Proto.BuffConfig config = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(info.BuffId[index]);
            trans.Find("Desc").GetComponent<TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.PreDescription);
        }
    }
}
