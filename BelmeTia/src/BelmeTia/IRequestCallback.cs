using UnityEngine;

namespace BelmeTia
{
	/// <summary>
	/// interface for all callbacks to subscribe for WWW response callBacks
	/// </summary>
	public interface IRequestCallback
	{
		/// <summary>
		/// Receives the WWW object itself; implementers read its text or error.
		/// </summary>
		void OnResponse(WWW www);
	}
}
