// Stand-in for the UniShare social-sharing plug-in (Twitter, UniShare.ResponseResult, UniShare.ReturnType,
// UniShare.PlatformType), written from its caller TwitterGeoTag. There is no network here: Share and Search answer at
// once through OnCallBack with a failed result.
using System;

namespace UniShare
{
	public enum ReturnType { SUCCESS, FAILED }

	public enum PlatformType { TWITTER }

	public class ResponseResult
	{
		public ReturnType returnType;
		public PlatformType platformType;
		public string description;
	}
}

public class Twitter
{
	private static Twitter m_instance;

	public static Twitter instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new Twitter();
			}
			return m_instance;
		}
	}

	public event Action<UniShare.ResponseResult> OnCallBack;

	public void Share(string text)
	{
		Answer("no network: not shared");
	}

	public void Search(string query)
	{
		Answer("no network: not searched");
	}

	void Answer(string description)
	{
		if (OnCallBack != null)
		{
			OnCallBack(new UniShare.ResponseResult { returnType = UniShare.ReturnType.FAILED, platformType = UniShare.PlatformType.TWITTER, description = description });
		}
	}
}
