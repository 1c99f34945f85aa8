/*
 * Posts and searches location-tagged tweets through Twitter.instance. Start registers the share
 * callback and records the course index and a level number taken from the scene name. Pressing
 * Space shares m_shareText with a "BBHGLoc:" tag built from those numbers and the current camera's
 * position. Pressing '=' searches for that tag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class TwitterGeoTag : MonoBehaviour
{
	private bool showDetailLog = false;
	private string m_shareText = "Default share text";
	int m_worldIndex = -1;
	int m_levelIndex = -1;
	
	private List< TweetData > m_tweets = new List< TweetData >();

	private struct TweetData
	{
		string user;
		string text;
		Vector3 pos;
	}
	
	// Use this for initialization
	void Start ()
	{
		Twitter.instance.OnCallBack += onShareCallBack;
		
		m_worldIndex = StatManager.GetInstance().GetCurrentCourseIndex();
		// Every non-digit is stripped from the scene name, so "Level12" gives 12. A name with no
		// digits makes int.Parse throw.
		m_levelIndex = int.Parse(Regex.Replace(Application.loadedLevelName, "[^0-9]",string.Empty));
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( Input.GetKeyDown( KeyCode.Space ) )
		{
			Share();
		}
		if( Input.GetKeyDown( KeyCode.Equals ) )
		{
			SearchTwitter( "BBHGLoc" );
		}
	}

	void Share()
	{
		Vector3 currentPosition = BaseScreenTransition.GetInstance().GetCurrentCamera ().transform.position;

		int city = (int)currentPosition.x;
		int llX = (int)currentPosition.y;
		int llY = (int)currentPosition.z;
		// The casts truncate toward zero, and the two indices are joined with no separator. For
		// example, world 1, level 2 and position (3.7, -4.2, 5.9) give "123,-4,5".
		string fileSystemPath = string.Format ("{0}{1}{2},{3},{4}", m_worldIndex, m_levelIndex, city, llX, llY);

		string sendShareText = string.Format( "{0} BBHGLoc:{1}", m_shareText, fileSystemPath );
		Twitter.instance.Share(sendShareText);
	}

	public void onShareCallBack(UniShare.ResponseResult res)
	{
		string resultLog;
		if(res.returnType ==  UniShare.ReturnType.SUCCESS)
		{	
			resultLog = string.Format("Share to {0} success!\n", res.platformType.ToString());
		}
		else
		{
			if (showDetailLog)
			{
				resultLog = string.Format("Share to {0} failed:{1}\n", res.platformType.ToString(), res.returnType.ToString());
			}
			else
			{
				resultLog = string.Format("Share to {0} failed:{1}|{2}\n", res.platformType.ToString(), res.returnType.ToString(), res.description.ToString());
			}
		}
	}
	
	public void onSearchCallBack(UniShare.ResponseResult res)
	{
		string log = res.platformType.ToString();
	}
	
	public void SearchTwitter( string query )
	{
		Twitter.instance.Search( query );
	}
}
