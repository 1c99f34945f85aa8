/*
 * Gives each subclass T one shared scene instance: Instance or Awake fills a static cache and
 * calls Init when it does, while OnEnable and OnDestroy clear it so the next access searches
 * again.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour
    where T : MonoSingleton<T>
{
    private static T m_instance;

    protected abstract void Init();

    public static T Instance
    {
        get
        {
            if(m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(T)) as T;
                // With no active T in the scene the cache stays null, so each later call searches
                // again.
                if(m_instance == null)
                    return null;

                m_instance.Init();
            }

            return m_instance;
        }
    }

    protected virtual void OnEnable()
    {
        // Clears the cache when the first T found differs from the cached one.
        if(FindObjectOfType(typeof(T)) as T != m_instance)
            m_instance = null;
    }

    protected virtual void OnDestroy()
    {
        m_instance = null;
    }
    
	void Awake()
    {
        if (null == m_instance)
        {
            m_instance = this as T;
            m_instance.Init();
        }
    }
}
