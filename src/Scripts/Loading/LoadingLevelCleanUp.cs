/*
 * Frees unused assets and memory, then loads the next level.
 */
using UnityEngine;
using System;
using System.Collections;


public class LoadingLevelCleanUp : MonoBehaviour
{
	[NonSerialized] public static string nextLevel = string.Empty;

	void Awake()
	{

		StartCoroutine(
			"CleanUp");
	}

	IEnumerator CleanUp()
	{
		AsyncOperation asyncUnload = Resources.UnloadUnusedAssets();
		yield return asyncUnload;
		GC.Collect();
		GC.WaitForPendingFinalizers();

		// A null or empty name falls back to build index 0.
		if ( nextLevel != null &&
			 nextLevel != string.Empty )
		{
			Application.LoadLevel( nextLevel );
		}
		else
		{
			Application.LoadLevel( 0 );
		}
	}
}
