/*
 * Wraps one WWW download in two coroutines: SendRequest yields the WWW and then sets _isFinished,
 * while WaitForRequest checks that flag every 0.03 seconds and then calls OnResponse on the stored
 * receiver.
 */
using UnityEngine;
using System.Collections;
using LitJson;

namespace BelmeTia{

	internal class WWWAsyncRequest : MonoBehaviour  {

		public bool _isFinished;
		private IRequestCallback _reciever;
		private WWW _www;

		public IEnumerator SendRequest(WWW www, CallBackDelegate callBackDelegate, IRequestCallback requestCallbackDelegate)
		{
			this._www = www;
			this._reciever = requestCallbackDelegate;
			
			this.StartCoroutine (this.WaitForRequest ());
			yield return www;

			this._isFinished = true;
		}

		private IEnumerator WaitForRequest() {
			while (!this._isFinished) {
				yield return new WaitForSeconds(0.03f);
			}

			this._reciever.OnResponse (this._www);

		}

	}

}
