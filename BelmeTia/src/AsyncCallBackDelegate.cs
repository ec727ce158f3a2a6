using UnityEngine;

/// <summary>
/// Async call back delegate.
/// interface for all callbacks to subscribe for warper response callBacks
/// </summary>
public interface AsyncCallBackDelegate {

	void ScanOutFailure(int tag);
	
	/// <summary>
	/// Failure carries only a message and no tag, unlike the other two.
	/// </summary>
	void Failure(string errorMsg);
	
	void Success(int tag);
}
