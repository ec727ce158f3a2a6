using UnityEngine;
using System;
using System.Collections;
using BelmeTia;

namespace EBDownloads{

	/// <summary>
	/// Loads one asset bundle through the cache and reports progress, failure or the bundle with its
	/// id and tag to the CallBackDelegate that asked for it.
	/// </summary>
	public class DownloadHandler {

		private string url;
		private int version;
		private CallBackDelegate callBackDelegate;
		private Action<AssetBundle> onSuccess;

		public DownloadHandler(string url, int version, CallBackDelegate cb, string id, int tag)
		{
			this.url = url;
			this.version = version;
			this.callBackDelegate = cb;
			this.onSuccess = (bundle) => cb.DownloadSuccess(bundle, id, tag);
		}

		public DownloadHandler(string url, int version, CallBackDelegate cb, int id, int tag)
		{
			this.url = url;
			this.version = version;
			this.callBackDelegate = cb;
			this.onSuccess = (bundle) => cb.DownloadSuccess(bundle, id, tag);
		}

		public void StartDownload() {
			this.callBackDelegate.StartCoroutine(this.Download());
		}

		private IEnumerator Download() {
			// LoadFromCacheOrDownload cannot be called until the cache system is ready.
			while (!Caching.ready)
				yield return null;

			using (WWW www = WWW.LoadFromCacheOrDownload(this.url, this.version)) {
				while (!www.isDone) {
					this.callBackDelegate.DownloadProgress(www.progress);
					yield return null;
				}

				if (www.error != null) {
					this.callBackDelegate.DownloadFailure(www.error);
				} else {
					this.onSuccess(www.assetBundle);
				}
			}
		}
	}
}
