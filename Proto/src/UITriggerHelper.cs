/*
 * Lets code attach callbacks with bound arguments to click, enter and exit pointer events on a UI
 * element. They are stored per event type in a dictionary of lists and run in the order they were
 * added. Clicks are throttled by a cooldown counted down in Update. When ShowTips is set, entering
 * shows a follow tip with text looked up from TextID, and exiting closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UITriggerHelper : MonoBehaviour, IPointerClickHandler,IPointerEnterHandler,IPointerExitHandler
{
    /// <summary>
    /// Seconds during which further clicks are ignored after one is handled.
    /// </summary>
    public float ColdTime = 1f;
    public bool ShowTips;
    public int TextID;
    
    private Dictionary<EEventType, List<EventData>> EventDic = new Dictionary<EEventType, List<EventData>>();
    /// <summary>
    /// Remaining cooldown; any value above zero blocks clicks. Update only decrements it, so it can
    /// end slightly below zero.
    /// </summary>
    private float CurrentTime;

    public enum EEventType
    {
        Click,
        Enter,
        Exit,
    }

    public class EventData
    {
        public Action<object[]> Action;
        public object[] Params;
    }

    private void Update()
    {
        if (CurrentTime > 0)
        {
            CurrentTime -= Time.deltaTime;
        }
    }

    public void AddEvent(EEventType type, Action<object[]> action, params object[] args)
    {
        if (!EventDic.ContainsKey(type))
        {
            EventDic.Add(type, new List<EventData>());
        }
        EventDic[type].Add(new EventData
        {
            Action = action,
            Params = args
        });
    }
    
    public void RemoveEvent(EEventType type, Action<object[]> action)
    {
        if (EventDic.ContainsKey(type) && EventDic[type] != null)
        {
            for (int i = 0; i < EventDic[type].Count; i++)
            {
                // Delegates compare by target and method. Only the first matching entry is
                // removed, so an action added twice needs two calls.
                if (EventDic[type][i].Action == action)
                {
                    EventDic[type].RemoveAt(i);
                    return;
                }
            }
        }
    }

    public void RemoveAllEvent()
    {
        EventDic.Clear();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (CurrentTime > 0) 
        {
            return;
        }
        
        // The cooldown starts even when no click handler is registered. Example: with ColdTime 1,
        // a click at 0 s is handled and clicks until about 1 s are dropped.
        CurrentTime = ColdTime;
        if (EventDic.ContainsKey(EEventType.Click) && EventDic[EEventType.Click] != null)
        {
            for (int i = 0; i < EventDic[EEventType.Click].Count; i++)
            {
                // Actions are invoked without a null check, so every added action must be
                // non-null.
                EventDic[EEventType.Click][i].Action(EventDic[EEventType.Click][i].Params);
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (EventDic.ContainsKey(EEventType.Enter) && EventDic[EEventType.Enter] != null)
        {
            for (int i = 0; i < EventDic[EEventType.Enter].Count; i++)
            {
                EventDic[EEventType.Enter][i].Action(EventDic[EEventType.Enter][i].Params);
            }
        }

        // The tip text is fetched from config on each enter, so a changed TextID takes effect on
        // the next hover.
        if (ShowTips)
        {
            MgrSingleton<UIMgr>.Instance.ShowFollowTips(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(TextID));
        }
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        if (EventDic.ContainsKey(EEventType.Exit) && EventDic[EEventType.Exit] != null)
        {
            for (int i = 0; i < EventDic[EEventType.Exit].Count; i++)
            {
                EventDic[EEventType.Exit][i].Action(EventDic[EEventType.Exit][i].Params);
            }
        }
        
        if (ShowTips)
        {
            MgrSingleton<UIMgr>.Instance.CloseFollowTips();
        }
    }

    private void OnDestroy()
    {
        EventDic.Clear();
    }
}
