/*
 * Holds the rank, name and score texts of one leaderboard row.
 */
using UnityEngine;

public class LeaderBoardRowScript : MonoBehaviour {

	public tk2dTextMesh Rank;
	public tk2dTextMesh Name;
	public tk2dTextMesh Score;

	private void Start(){
	}
}
