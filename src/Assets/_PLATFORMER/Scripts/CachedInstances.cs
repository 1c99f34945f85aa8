/*
 * Object pool. Start makes numInstancesInPool inactive copies of instanceObject under this
 * transform, and SpawnInstance reuses the first inactive one. An instance goes back to the pool
 * when it is deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class CachedInstances : MonoBehaviour 
{
    public GameObject instanceObject;
    public int numInstancesInPool = 16;
    private List<GameObject> m_instances = new List<GameObject>();
    
	void Start () 
    {
        if (instanceObject == null)
        {
            return;
        }

        for (int i = 0; i < numInstancesInPool; i++)
        {
            GameObject instance = (GameObject)Instantiate(instanceObject);
            if (instance != null)
            {
                instance.SetActive(false);
                m_instances.Add(instance);
                instance.transform.parent = this.transform;
            }
            
        }
	}

    public GameObject SpawnInstance(Vector3 spawnLoc, Quaternion spawnRot)
    {
        foreach(GameObject obj in m_instances)
        {
            // Returns null when every instance is active or before Start has filled the pool. The
            // object is activated before it is moved, so its OnEnable still sees the old
            // transform.
            if (!obj.activeInHierarchy)
            {
                obj.SetActive(true);
                obj.transform.position = spawnLoc;
                obj.transform.rotation = spawnRot;
                return obj;
            }
        }

        return null;
    }
}
