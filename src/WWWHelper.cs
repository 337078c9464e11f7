/*
 * Fetches a text file over HTTP in a coroutine and hands its body to a callback; on a network
 * error the callback is never called.
 */
using UnityEngine;
using UnityEngine.Networking;
using LorvaTor;
using System;
using System.Collections;

public class WWWHelper : MonoBehaviour
{
	/// <summary>
	/// Shared by every request, so a second call replaces the reference held by the first.
	/// </summary>
	UnityWebRequest m_WWW;

	public void GetFacebookVersion(Action<string> i_Callback)
	{
		StartCoroutine(GetText("http://www.gamestudio.example/Version.txt", i_Callback));
	}

	IEnumerator GetText(string i_URL, Action<string> i_Callback)
	{
		m_WWW = UnityWebRequest.Get(i_URL);
		yield return m_WWW.SendWebRequest();
		if (m_WWW.isNetworkError)
		{
            yield break;
		}
		i_Callback?.Invoke(m_WWW.downloadHandler.text);
	}


}
