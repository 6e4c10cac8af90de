/*
 * Shows the end-of-match results. Start reads the winner and loser parameters that the match scene
 * stored as JSON in PlayerPrefs and hands each one to a display slot. The winner goes to the p1
 * slot when its playerNumber is 1 and to p2 otherwise, so each player keeps its side of the
 * screen.
 */
using UnityEngine;
using CallaRio;

public class FinishPanelGUI : MonoBehaviour {

	public DisplayCharacterSpecsFinalGUI p1;
	public DisplayCharacterSpecsFinalGUI p2;
		
	private Parameters winner;
	private Parameters loser;

	void Awake () {
		/// FRAMERATE ////
		Application.targetFrameRate = 30;
		////////////
	}
	
	/// GAMEOBJECT ///
	void Start(){
		if(Pause.isPaused) {
			Debug.Log("FinishpanelGui reset pause!");
			Pause.ResetPause();
		}

		#region resgat param
		JSONObject jWinner = new JSONObject(PlayerPrefs.GetString("Winner"), false);
		JSONObject jLoser = new JSONObject(PlayerPrefs.GetString("Loser"), false);
		
		// The keys are removed right after reading, so a later visit to this scene doesn't show an
		// old result.
		PlayerPrefs.DeleteKey("Loser");
		PlayerPrefs.DeleteKey("Winner");
		
		winner = Parameters.FromJSONObject(jWinner);
		loser = Parameters.FromJSONObject(jLoser);
		#endregion
		
		SetDisplayCharacter();
	}
	//////////
	
	// To determine position of winner and looser //
	void SetDisplayCharacter () {
		if (winner.playerNumber == 1) {
			p1.SetCharacterSpec (winner, true);
			p2.SetCharacterSpec (loser, false);
		}
		else {
			p2.SetCharacterSpec (winner, true);
			p1.SetCharacterSpec (loser, false);
		}
	}
	
	public void BackToMenu () {
		Application.LoadLevel("2_ServerMenu");
	}
	
	public void OnClickPremiumCharacter() {
		Debug.Log ("Show buy dialog box to buy premium and unlock all dinosaurs");
	}
}
