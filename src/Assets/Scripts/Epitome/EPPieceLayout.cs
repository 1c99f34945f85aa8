/*
 * Places the obstacles of one piece layout. It takes a pooled instance from EPManager where the
 * prefab is pooled, and instantiates the rest as children of the layout. SpawnLayout must run
 * before CleanUpLayout or PlayObstacleAnims, since both use the arrays it fills.
 */
using UnityEngine;

public class EPPieceLayout : MonoBehaviour
{
    public GameObject[] m_obstacles;
    public Transform[] m_spawnTransform;
    GameObject[] m_spawnedObstacles;

    /// <summary>
    /// True for slots filled from the pool. Only those are deactivated on cleanup, while direct
    /// instances are children and are destroyed with the layout's object.
    /// </summary>
    bool[] m_recycle;


    public void SpawnLayout()
    {
        m_spawnedObstacles = new GameObject[m_obstacles.Length];
        m_recycle = new bool[m_obstacles.Length];

        for (int i = 0; i < m_obstacles.Length; ++i)
        {
            m_recycle[i] = true;
            m_spawnedObstacles[i] = EPManager.GetInstance().SetTopObstacle(
                m_obstacles[i], m_spawnTransform[i]
            );

            if (m_spawnedObstacles[i] == null)
            {
                m_spawnedObstacles[i] = Instantiate(m_obstacles[i],
                    m_spawnTransform[i].position, m_spawnTransform[i].rotation) as GameObject;
                m_recycle[i] = false;
                m_spawnedObstacles[i].transform.parent = gameObject.transform;
            }
        }
    }

    public void CleanUpLayout()
    {
        for (int i = 0; i < m_spawnedObstacles.Length; ++i)
        {
            if (m_recycle[i])
                m_spawnedObstacles[i].SetActive(false);
        }
    }

    public void PlayObstacleAnims()
    {
        for (int i = 0; i < m_spawnedObstacles.Length; ++i)
        {
            // Pooled obstacles arrive inactive from SetTopObstacle, so this activation is what
            // makes them appear.
            m_spawnedObstacles[i].SetActive(true);

            OrientToObject otherObject = m_spawnedObstacles[i].GetComponent<OrientToObject>();
            if(otherObject != null) {
                otherObject.Orient();
            }

            Animation anim = m_spawnedObstacles[i].GetComponentInChildren<Animation>();
            if (anim != null && anim["ObstacleSpawn"] != null)
                anim.Play("ObstacleSpawn");
        }
    }
}
