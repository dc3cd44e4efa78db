/*
 * Gives each MonoBehaviour subclass a static Instance that stays null until the subclass calls
 * FinishInit, which also makes IsInit return true; a later FinishInit replaces the instance.
 */
using UnityEngine;


public class MgrSingleton<T> : MonoBehaviour
{
    static T instance;
    public static T Instance
    {
        get { return instance; }
    }
    protected void FinishInit()
    {
        instance = this.GetComponent<T>();
        Init = true;
    }
    bool Init = false;
    public bool IsInit()
    {
        return Init;
    }
}
