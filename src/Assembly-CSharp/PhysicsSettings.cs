using UnityEngine;

//attach this script to THE SAME GAME OBJECT THAT HAS YOUR MediumBall or WillyBall COMPONENT
//if overridePhysicsSettings is true then this script'll override the physics settings located
//at Assets/Animal/AnimalDefaultMaterial.physicMaterial (this physic material holds the default
//file for the friction/bounciness of the ball)

public class PhysicsSettings : MonoBehaviour {

	public bool m_overridePhysicsSettings = false;
	
	public bool m_updateConstantly = false;

	public float m_dynamicFriction;
	public float m_staticFriction;
	public float m_bounciness;
		
	// Use this for initialization
	void Start () {
		
		// Inputs are clamped to 0..1 before they can reach the material.
		m_dynamicFriction = Mathf.Clamp01 (m_dynamicFriction);
		m_staticFriction = Mathf.Clamp01 (m_staticFriction);
		m_bounciness = Mathf.Clamp01 (m_bounciness);
		
		// Without a collider there is no material to edit, so the component removes itself.
		if(this.gameObject.collider==null) {
		 Destroy(this.gameObject.GetComponent<PhysicsSettings>());
		 return;
		}
		
		if (m_overridePhysicsSettings) {
			// Collider.material returns an instance, so only this collider's friction and bounce
			// change.
			this.gameObject.collider.material.dynamicFriction = m_dynamicFriction;
			this.gameObject.collider.material.staticFriction = m_staticFriction;
			this.gameObject.collider.material.bounciness = m_bounciness;
		}
		// Reading back makes the fields show the values actually in effect, whether overridden or
		// default.
		m_dynamicFriction = this.gameObject.collider.material.dynamicFriction;
		m_staticFriction = this.gameObject.collider.material.staticFriction;
		m_bounciness = this.gameObject.collider.material.bounciness;
	}
	
	// Update is called once per frame
	void Update () {
		// Values edited at run time are written as they stand, because the clamp ran only in
		// Start.
		if (m_updateConstantly && m_overridePhysicsSettings) {
			this.gameObject.collider.material.dynamicFriction = m_dynamicFriction;
			this.gameObject.collider.material.staticFriction = m_staticFriction;
			this.gameObject.collider.material.bounciness = m_bounciness;
		}
	}
}
