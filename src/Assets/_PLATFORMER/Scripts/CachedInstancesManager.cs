/*
 * During Awake, every CachedInstances in the scene is registered under its GameObject name.
 * Callers then find pools or spawn from them by that name. Instance holds the most recently
 * awakened manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CachedInstancesManager : MonoBehaviour 
{
    public static CachedInstancesManager Instance = null;
    
    private Dictionary<string, CachedInstances> m_cachedInstancesDictionary = new Dictionary<string, CachedInstances>();

    void Awake()
    {
        Instance = this;

        var cachedInstancesFound = FindObjectsOfType(typeof(CachedInstances));

        foreach (var component in cachedInstancesFound)
        {
            // The indexer assignment lets a later pool with the same name replace an earlier one
            // instead of throwing. FindObjectsOfType returns only active objects, so pools on
            // inactive objects are not registered.
            CachedInstances cachedInstance = (CachedInstances)component;

            //this happens in awake because it must be done before the pooled objects awake, which query this manager to spawn.
            m_cachedInstancesDictionary[component.name] = cachedInstance;

        }
        Debug.Log("CachedInstancesManager: " + cachedInstancesFound.Length + " cached instance objects found!");
    }

    public CachedInstances GetCachedInstancesNamed(string cacheName)
    {
        if (m_cachedInstancesDictionary.ContainsKey(cacheName))
        {
            return m_cachedInstancesDictionary[cacheName];
        }

        Debug.LogError("CachedInstancesManager: Key does not exist -> " + cacheName);

        return null;
    }

    public GameObject SpawnObjectFromCacheNamed(string cacheName, Vector3 spawnLoc, Quaternion spawnRot)
    {
        CachedInstances cachedInstance;
        // A missing name logs an error and returns null; an exhausted pool also returns null,
        // without logging.
        m_cachedInstancesDictionary.TryGetValue(cacheName, out cachedInstance);
        if (cachedInstance != null)
            return cachedInstance.SpawnInstance(spawnLoc, spawnRot);

        Debug.LogError("Failed to find CachedInstances of name: " + cacheName);
        return null;

    }
}
