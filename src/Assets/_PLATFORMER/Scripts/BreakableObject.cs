/*
 * When a Hamster-tagged body hits hard enough, or while jalapeno is on, it breaks the wall. That
 * activates any reward, spawns the broken-wall and explosion prefabs, knocks the hamster back if
 * jalapeno is off, and destroys the parent object.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour
{
    public GameObject m_breakableWall;
    public GameObject m_wallExplosion;
    public GameObject m_rewardPrefab;

    private Vector3 m_force;
    private float m_hitForce = 40.0f;

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Hamster")
        {
            m_force = -col.contacts[0].normal;
            // A squared relative speed over 1000 means a speed above about 31.6 units per second.
            if (col.relativeVelocity.sqrMagnitude > 1000 || JalapenoController.GetInstance().JalapenoEnabled())
            {
                if (m_rewardPrefab != null)
                {
                    m_rewardPrefab.GetComponent<EnemyDeathReward>().Activate();
                }

                GameObject wallObject = GameObject.Instantiate(m_breakableWall, transform.position, Quaternion.identity) as GameObject;
                wallObject.transform.forward = -col.gameObject.transform.forward;

                GameObject explosionObject = GameObject.Instantiate(m_wallExplosion, col.transform.position, Quaternion.identity) as GameObject;
                explosionObject.transform.forward = Vector3.up;
                if (!JalapenoController.GetInstance().JalapenoEnabled())
                {
                    // The hamster's velocity is cleared first, so the bounce is the same at any
                    // impact speed. The bounce is 40 along the flattened, negated contact normal
                    // plus 40 upward.
                    col.rigidbody.velocity = Vector3.zero;
                    m_force.y = 0.0f;
                    m_force.Normalize();
                    col.rigidbody.AddForce(m_force * m_hitForce, ForceMode.Impulse);
                    col.rigidbody.AddForce(Vector3.up * m_hitForce, ForceMode.Impulse);

                    if(HamsterTracker.GetInstance()!=null )
                      HamsterTracker.GetInstance().SetToBall();
                }

                Destroy(transform.parent.gameObject);
            }
        }
    }
}
