using UnityEngine;

//Puts the equipped hat and trail on the hamster's attach points, and takes them off again
public class AttachObject : MonoBehaviour
{
	public Transform m_hatAttachPoint;
	public Transform m_trailAttachPoint;

	//An attached item and where it was before, to put it back when it is detached
	class AttachedItem
	{
		public GameObject m_item;
		public Transform m_oldParent;
		public Vector3 m_oldPosition;
		public Quaternion m_oldRotation;
	}

	AttachedItem m_hat = new AttachedItem();
	AttachedItem m_trail = new AttachedItem();

	private static AttachObject m_instance = null;

	void Awake()
	{
		m_instance = this;
	}

	public static AttachObject GetInstance()
	{
		return m_instance;
	}

	public void SetAttachPoints(Transform hatAttachPoint, Transform trailAttachPoint)
	{
		m_hatAttachPoint = hatAttachPoint;
		m_trailAttachPoint = trailAttachPoint;
	}

	public void AttachHat(GameObject hat)
	{
		Attach(m_hat, hat, m_hatAttachPoint);
	}

	public void AttachTrail(GameObject trail)
	{
		Attach(m_trail, trail, m_trailAttachPoint);
	}

	public GameObject GetCurrentHat()
	{
		return m_hat.m_item;
	}

	public void DetachHat()
	{
		Detach(m_hat);
	}

	public void DetachTrail()
	{
		Detach(m_trail);
	}

	public void DetachObjects()
	{
		Detach(m_hat);
		Detach(m_trail);
	}

	//Without attach points the item goes on this object
	void Attach(AttachedItem slot, GameObject item, Transform attachPoint)
	{
		Detach(slot);
		slot.m_item = item;
		slot.m_oldParent = item.transform.parent;
		slot.m_oldPosition = item.transform.localPosition;
		slot.m_oldRotation = item.transform.localRotation;
		item.transform.parent = attachPoint != null ? attachPoint : transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localRotation = Quaternion.identity;
	}

	void Detach(AttachedItem slot)
	{
		if (slot.m_item != null)
		{
			slot.m_item.transform.parent = slot.m_oldParent;
			slot.m_item.transform.localPosition = slot.m_oldPosition;
			slot.m_item.transform.localRotation = slot.m_oldRotation;
		}
		slot.m_item = null;
	}
}
