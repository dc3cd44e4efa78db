/*
 * Lazily creates one shared instance of T on first access, using a lock with a second null check
 * so that concurrent first reads create only one. T needs a public parameterless constructor for
 * Activator.CreateInstance.
 */
using System;

public class Singleton<T>
{
    protected static T instance;
    // 线程同步锁对象
    protected static readonly object syncRoot = new object();

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = Activator.CreateInstance<T>();
                    }
                }
            }
            return instance;
        }
    }
}
