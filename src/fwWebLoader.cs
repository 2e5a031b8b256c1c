using UnityEngine;
using System.Collections;

/// <summary>
/// Static loader for data that changes at every request, such as the server feed: each address is
/// fetched anew with a WWW, without the disk cache. Process hands each finished WWW to its callback,
/// then disposes of it.
/// </summary>
public class fwWebLoader
{
	public delegate void CallbackForResult(fwWebLoader.eError error, string url, UnityEngine.Object param, WWW www);
	public enum eError { ERROR_NOT, ERROR_WWW };

	class cElementToLoad
	{
		public CallbackForResult mCallback;
		public string mUrl;
		public UnityEngine.Object mParam;
		public WWW mWww;
	}

	static ArrayList mElementToLoad = null;

	public static void Init()
	{
		mElementToLoad = new ArrayList();
	}

	/// <summary>
	/// Walks backwards so finished elements can be removed during the loop.
	/// </summary>
	public static void Process()
	{
		for (int i = mElementToLoad.Count - 1; i >= 0; i--)
		{
			cElementToLoad elem = mElementToLoad[i] as cElementToLoad;
			if (!elem.mWww.isDone)
				continue;

			mElementToLoad.RemoveAt(i);
			eError error = string.IsNullOrEmpty(elem.mWww.error) ? eError.ERROR_NOT : eError.ERROR_WWW;
			if (elem.mCallback != null)
				elem.mCallback(error, elem.mUrl, elem.mParam, elem.mWww);
			elem.mWww.Dispose();
		}
	}

	/// <summary>
	/// Starts the download at once; with avoidIfUrlAlreadyAsked, an address still loading is not
	/// asked again and false is returned.
	/// </summary>
	public static bool AddElementToLoad(CallbackForResult callback, string url, UnityEngine.Object param, bool avoidIfUrlAlreadyAsked)
	{
		if (avoidIfUrlAlreadyAsked && isUrlAlreadyAsked(url))
			return false;

		cElementToLoad elem = new cElementToLoad();
		elem.mCallback = callback;
		elem.mUrl = url;
		elem.mParam = param;
		elem.mWww = new WWW(url);
		mElementToLoad.Add(elem);
		return true;
	}

	public static bool isUrlAlreadyAsked(string url)
	{
		foreach (cElementToLoad elem in mElementToLoad)
		{
			if (elem.mUrl == url)
				return true;
		}
		return false;
	}
}
