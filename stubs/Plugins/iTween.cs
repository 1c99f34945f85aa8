// Stand-in for the iTween tweening plug-in (iTween, iTween.LoopType) and its path add-on (iTweenPath), written from its
// callers PathFollower and ShakeHitReaction. A tween is an iTween component added to the target; it animates in Update
// with Time.deltaTime and, when done, sends the "oncomplete" message to "oncompletetarget" (or to the target).
// - MoveTo: "path" (points), "speed" (units a second) or "time", "easeType" ("easeInOutQuad", else linear), "looptype".
//   The object goes from where it is through the points, straight from point to point.
// - PunchRotation: "x", "y", "z" (degrees), "time", "space" (Space.World, else the object's own axes): the rotation
//   swings by those amounts, dying down, and settles back where it was.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }

	Hashtable m_args;
	float m_duration;
	float m_time;

	Vector3[] m_path;
	float[] m_distances;
	bool m_backwards;

	Vector3 m_punch;
	Quaternion m_startRotation;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3[] points = args["path"] as Vector3[];
		if (points == null || points.Length == 0)
		{
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.m_args = args;
		tween.m_path = new Vector3[points.Length + 1];
		tween.m_path[0] = target.transform.position;
		points.CopyTo(tween.m_path, 1);
		tween.m_distances = new float[tween.m_path.Length];
		for (int i = 1; i < tween.m_path.Length; i++)
		{
			tween.m_distances[i] = tween.m_distances[i - 1] + Vector3.Distance(tween.m_path[i - 1], tween.m_path[i]);
		}
		float length = tween.m_distances[tween.m_path.Length - 1];
		tween.m_duration = args.Contains("speed") ? length / Number(args, "speed", 1.0f) : Number(args, "time", 1.0f);
	}

	public static void PunchRotation(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_args = args;
		tween.m_punch = new Vector3(Number(args, "x", 0.0f), Number(args, "y", 0.0f), Number(args, "z", 0.0f));
		tween.m_startRotation = target.transform.rotation;
		tween.m_duration = Number(args, "time", 1.0f);
	}

	static float Number(Hashtable args, string key, float defaultValue)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : defaultValue;
	}

	void Update()
	{
		m_time += Time.deltaTime;
		float t = m_duration > 0.0f ? Mathf.Clamp01(m_time / m_duration) : 1.0f;
		if (m_path != null)
		{
			if ((m_args["easeType"] as string) == "easeInOutQuad")
			{
				t = t < 0.5f ? 2.0f * t * t : 1.0f - 2.0f * (1.0f - t) * (1.0f - t);
			}
			transform.position = PointAt((m_backwards ? 1.0f - t : t) * m_distances[m_distances.Length - 1]);
		}
		else
		{
			Vector3 swing = m_punch * (Mathf.Sin(t * Mathf.PI * 6.0f) * (1.0f - t));
			Quaternion offset = Quaternion.Euler(swing);
			bool world = m_args.Contains("space") && (Space)m_args["space"] == Space.World;
			transform.rotation = t >= 1.0f ? m_startRotation : (world ? offset * m_startRotation : m_startRotation * offset);
		}
		if (m_time < m_duration)
		{
			return;
		}
		LoopType loop = m_args.Contains("looptype") ? (LoopType)m_args["looptype"] : LoopType.none;
		if (m_path != null && loop != LoopType.none)
		{
			m_time = m_duration > 0.0f ? m_time - m_duration : 0.0f;
			m_backwards = loop == LoopType.pingPong && !m_backwards;
			return;
		}
		Destroy(this);
		GameObject receiver = m_args["oncompletetarget"] as GameObject;
		if (m_args.Contains("oncomplete"))
		{
			(receiver != null ? receiver : gameObject).SendMessage((string)m_args["oncomplete"]);
		}
	}

	// The point at the given distance along the path
	Vector3 PointAt(float distance)
	{
		int i = 1;
		while (i < m_distances.Length - 1 && m_distances[i] < distance)
		{
			i++;
		}
		float segment = m_distances[i] - m_distances[i - 1];
		return Vector3.Lerp(m_path[i - 1], m_path[i], segment > 0.0f ? (distance - m_distances[i - 1]) / segment : 1.0f);
	}
}

// A named path of points in the scene (the path add-on's component)
public class iTweenPath : MonoBehaviour
{
	public string pathName = string.Empty;
	public Vector3[] nodes = new Vector3[0];

	// The points of the scene's path of that name, or null
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath path in FindObjectsOfType(typeof(iTweenPath)))
		{
			if (path.pathName == requestedName)
			{
				return (Vector3[])path.nodes.Clone();
			}
		}
		return null;
	}
}
