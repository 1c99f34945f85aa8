/*
 * Loads two tab-separated text assets into PlayerPrefs when the component wakes, with every key
 * starting with the row's first column. Course rows store column 1 under key+"HamsterShader". Hole
 * rows store a name, an expected par string and a float time par.
 */
using System.Globalization;
using UnityEngine;

public class HoleInfo : MonoBehaviour
{
	public TextAsset m_courseInfo;
	public TextAsset m_holeInfo;

	void Awake()
	{
		string inputString = m_courseInfo.text;
		string[] lines = inputString.Split('\n');
		for (int j = 0; j < lines.Length; j += 1)
		{
			string[] columns = lines[j].Split('\t');
			// Rows with fewer than two columns, such as a blank trailing line, are skipped.
			if (columns.Length < 2)
			{
				continue;
			}
			PlayerPrefs.SetString(columns[0] + "HamsterShader", columns[1]);
		}

		inputString = m_holeInfo.text;
		lines = inputString.Split('\n');
		for (int j = 0; j < lines.Length; j += 1)
		{
			string[] columns = lines[j].Split('\t');
			if (columns.Length < 4)
			{
				continue;
			}

			float parVal = 0.0f;
			// Invariant culture makes "2.5" parse as 2.5 in any locale; a failed parse leaves
			// parVal at 0.
			float.TryParse(columns[3], NumberStyles.Float, CultureInfo.InvariantCulture, out parVal);

			PlayerPrefs.SetString(columns[0] + "Name", columns[1]);
			PlayerPrefs.SetString(columns[0] + "ParExpected", columns[2]);
			PlayerPrefs.SetFloat(columns[0] + "TimeParVal", parVal);
		}
	}
}
