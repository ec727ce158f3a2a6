using LitJson;

namespace BelmeTia
{
	/// <summary>
	/// interface for all callbacks to subscribe for WrapperChallenge response callBacks
	/// </summary>
	public interface IGetChallenges
	{
		/// <summary>
		/// Success hands over the parsed LitJson data; failure gives only a message.
		/// </summary>
		void OnGetChallengesSuccess(int tag, JsonData data);
		
		void OnGetChallengesFailure(int tag, string errorMsg);
	}
}
