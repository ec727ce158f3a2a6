/*
 * Sends HTTP requests through Unity's WWW and turns the replies into callbacks on a
 * CallBackDelegate. Each send builds a WWW, creates a temporary GameObject carrying a
 * WWWAsyncRequest, and starts that component's coroutine on the delegate. When the download ends,
 * WWWAsyncRequest calls OnResponse, which destroys the object and routes the result to the
 * delegate. Success and failure both carry the handler's tag, so one delegate can tell its calls
 * apart. The delegate must be set before any send, because CreateWWWCall uses it both to name the
 * object and to run the coroutine.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;

namespace BelmeTia{

	public class NetworkHandler : IRequestCallback   {

		private int tag;
		private string url;
	    private CallBackDelegate callBackDelegate;
		private GameObject requestObject;
	    private bool isBusy;

		#region Constructer

		public NetworkHandler ()
		{
		}

		public NetworkHandler(CallBackDelegate hDelegate)
		{
			callBackDelegate = hDelegate;
		}

		public NetworkHandler(int tag, string url, CallBackDelegate monoBehaviour)
		{
			this.tag = tag;
			this.url = url;
			this.callBackDelegate = monoBehaviour;
		}

		#endregion

		#region Setters & Getters

		public int Tag {

			set { 
				this.tag = value;
			}

		}

		public string Url {

			set {
				this.url = value;
			}

		}

		public bool IsBusy {
			get {
				return this.isBusy;
			}
		}

		public CallBackDelegate NetworkDelegate { 
			set { 
				this.callBackDelegate = value;
			}
		}


		#endregion

		#region Server Calls


		public void SendRequest() {		

			WWW www = new WWW(this.url, null, this.GetHeaders());
			this.CreateWWWCall(www);

		    // isBusy is set only here and cleared in HandleResponse, so GetDataFromServer and
		    // PostDataToServer leave IsBusy false.
		    this.isBusy = true;
		}

		public void GetDataFromServer(string queryString) {		

			// The query is appended to the stored url itself, so it stays in this.url and is part
			// of the url for any later call on this handler.
			this.url = this.url + queryString;          

			WWW www = new WWW(this.url);
			this.CreateWWWCall(www);
		}
	        
	    private Hashtable GetHeaders() {

	        // With user data loaded, the key is this prefix followed by the user id; with no data
	        // it is the prefix alone.
	        var userKey = "def";

	        var userData = UserState.SharedInstance.Data;
	        if (userData != null)
	        {
	            userKey += userData.UserId;
	        }
	            
	        var appId = "YOUR_APP_ID";

	        // DateTime.Today is midnight of the current date, so the timestamp changes once a day,
	        // while appCode is a fresh random number on every call.
	        var timeStamp = DateTime.Today.ToString();
			var appCode = UnityEngine.Random.Range(0f, 1f).ToString();
			var devicePlatform = Application.platform.ToString();
			var appVer = "1.0";

			// The checksum covers the same values sent in the headers below, joined in this exact
			// order; changing any of those values or the order changes the checksum sent.
			var checksumSource = "YOUR_CHECKSUM_SALT" + appCode + timeStamp + appVer + userKey + devicePlatform;

			var checksum = GameUtills.Md5Sum(checksumSource);
			if(MainGameManagers.IsLogEnabled) Debug.Log (checksum);
		 
	        var headers = new Hashtable();
			headers.Add("Content-Type", "application/json");
			headers.Add("N-EB-APP-ID", appId);
			headers.Add("N-EB-APP-CODE", appCode);
			headers.Add("N-EB-CHECKSUM", checksum);
			headers.Add("N-EB-TIMESTAMP", timeStamp);
			headers.Add("N-EB-APP-VERSION", appVer);
			headers.Add("N-EB-USER-KEY", userKey);
			headers.Add("N-EB-DEVICE-PLATFORM", devicePlatform);
	        return headers;
	    }

		public void PostDataToServer(JsonData data) {			

			string jsonString = data.ToJson();

			if(MainGameManagers.IsLogEnabled) Debug.Log (this.url);
			// ASCII encoding replaces every non-ASCII character in the JSON with '?'.
			byte[] jsonBytes = System.Text.Encoding.ASCII.GetBytes(jsonString.ToCharArray());

            var headers = this.GetHeaders();
			WWW www = new WWW(this.url, jsonBytes, headers);
			this.CreateWWWCall(www);
		}

		private void CreateWWWCall(WWW www) {
			
			// Each request gets its own GameObject, but requestObject holds only the latest one,
			// so OnResponse destroys the object from the most recent send.
			this.requestObject = new GameObject("WWWCall" + this.callBackDelegate.ToString());            
			WWWAsyncRequest handler = this.requestObject.AddComponent<WWWAsyncRequest>();

			this.callBackDelegate.StartCoroutine(handler.SendRequest(www, this.callBackDelegate, this));
		}

		public void OnResponse(WWW www) {
			GameObject.Destroy (this.requestObject);
			this.HandleResponse(www);
		}

		private void HandleResponse(WWW www) {

			// A destroyed Unity object converts to false here, so no callback fires, yet isBusy is
			// still cleared below.
			if (this.callBackDelegate) {            

				if (www.error == null) {

					if(MainGameManagers.IsLogEnabled) Debug.Log ("WWW Ok!: " + www.text);
					JsonData data = null;
					string parseError = null;
					// Malformed JSON in an otherwise successful response is reported through
					// NetworkCallFailure with the parser's message instead of being thrown.
					try { data = JsonMapper.ToObject(www.text); } catch (JsonException e) { parseError = e.Message; }
					if (parseError == null) this.callBackDelegate.NetworkCallSuccess(this.tag, data);
					else this.callBackDelegate.NetworkCallFailure(this.tag, parseError);

				} else {

					if(MainGameManagers.IsLogEnabled) Debug.Log ("WWW Error: "+ www.error);

					this.callBackDelegate.NetworkCallFailure(this.tag, www.error);
				}
			}

		    this.isBusy = false;
		}

		#endregion

		public static IEnumerator UntilDone(AsyncOperation op){
			while (!op.isDone) {
				yield return op;
			}
		}
	}
}
