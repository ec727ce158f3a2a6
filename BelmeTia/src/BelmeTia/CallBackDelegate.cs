/*
 * Defines the abstract MonoBehaviour base that receives results: NetworkHandler reports parsed
 * JSON or error text to NetworkCallSuccess or NetworkCallFailure by tag, and runs its request
 * coroutines on this object.
 */
using UnityEngine;
using LitJson;

namespace BelmeTia {
	public abstract class CallBackDelegate : MonoBehaviour
    {		

		public abstract void DownloadProgress(float progress);
		public abstract void DownloadFailure (string errorMsg);
        public abstract void DownloadSuccess (AssetBundle asset, int id, int tag);
		public abstract void DownloadSuccess (AssetBundle asset, string id, int tag);        
        public abstract void NetworkCallSuccess (int tag, JsonData data);
		public abstract void NetworkCallFailure (int tag, string errorMsg);

	}
}
