/*
 * Moves the object up and down around the height it had at Start, along a fast parabolic
 * approximation of a sine wave. If a GroundClamp is attached, it is snapped to the ground first,
 * so that ground height becomes the centre of the bob.
 */
using UnityEngine;

public class Bobber : MonoBehaviour 
{
    public float m_bobSpeed = 1.0f;
    public float m_bobAmp = 1.0f;
	
	public bool m_useLocalSpace = false;

    private float m_originalY;
    private float m_elapsedTime;

    void Start()
    {
		if(GetComponent<GroundClamp>() != null)
		{
			GetComponent<GroundClamp>().CheckForGround();
		}
		
        m_originalY = transform.position.y; 
    }

    private float ClampAngleBetweenNegPiAndPi(float angle)
    {
        while (angle < (-Mathf.PI))
        {
            angle += (2.0f * Mathf.PI);
        }
        while (angle > Mathf.PI)
        {
            angle -= (2.0f * Mathf.PI);
        }
        return angle;
    }

    private float FastSin(float x)
    {
        float B, C;
        B = 4 / Mathf.PI;
        C = -4 / (Mathf.PI * Mathf.PI);

        x = ClampAngleBetweenNegPiAndPi(x);
        // Parabolic sine fit: at x = π/2, B·x = 2 and C·x·|x| = -1, so y = 1; at x = π, 4 - 4 = 0.
        // It matches sine at 0, ±π/2 and ±π.
        float y = B * x + C * x * Mathf.Abs(x);

        return y;
    }

    void Update()
    {
        // The value is read before the time advances, so the first frame uses sin(0) = 0 and the
        // object starts exactly at m_originalY.
        float val = FastSin(m_elapsedTime);

        m_elapsedTime += m_bobSpeed * Time.deltaTime;
        // Wrapping by one full period keeps the phase within about [0, 2π], so the float never
        // grows large and the clamp loops run at most once.
        if (m_elapsedTime > (2.0f * Mathf.PI))
        {
            m_elapsedTime -= (2.0f * Mathf.PI);
        }

        float vspeed = val * m_bobAmp;

		transform.position = new Vector3(transform.position.x, m_originalY + vspeed, transform.position.z);
    }
}
