using UnityEngine;

//Gives the store's localised price of a product. No store is reachable here, so there is no price (null).
public class StorePriceGrabber : MonoBehaviour
{
	private static StorePriceGrabber m_instance = null;

	public static StorePriceGrabber Instance
	{
		get
		{
			return m_instance;
		}
	}

	void Awake()
	{
		m_instance = this;
	}

	public string GetProductPrice(string productId)
	{
		return null;
	}
}
