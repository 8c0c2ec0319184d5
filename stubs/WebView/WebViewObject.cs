// Stand-in for gree's unity-webview WebViewObject: a browser that shows nothing and reports each page started and finished on the next frame.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	bool m_visibility;
	string m_loadingUrl;

	public Action<string> LoadedCallBack { get; set; }

	public void Init(Action<string> cb, bool transparent) { }

	public void LoadURL(string url) { m_loadingUrl = url; }
	public void LoadPostURL(string url, string postData) { m_loadingUrl = url; }
	public void StopLoading() { m_loadingUrl = null; }

	public void EvaluateJS(string js) { }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool v) { m_visibility = v; }
	public bool GetVisibility() { return m_visibility; }
	public void ClearCashe(bool includeDiskFiles) { }
	public void RemoveNativeWebviewObject() { }
	public void RemoveAllCookies() { }

	void Update()
	{
		if (m_loadingUrl == null) return;
		m_loadingUrl = null;
		if (LoadedCallBack == null) return;
		LoadedCallBack("started");
		LoadedCallBack("finished");
	}
}
