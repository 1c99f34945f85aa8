/*
 * Each frame moves this object onto a given target's position, optionally keeping its own height,
 * and does nothing until a target is set.
 */
using UnityEngine;

public class CopyTransform : MonoBehaviour {
	
    public bool ignoreY = false;
	private Transform m_transformToCopy;
	
	public void SetTransformToCopy(Transform followObject){
		m_transformToCopy = followObject;
	}

	void Update () {
		if(m_transformToCopy!=null){
			Vector3 _position = m_transformToCopy.position;
			if(ignoreY)
				_position.y = transform.position.y;
            transform.position = _position;
        }
	}
}
