/*
 * Runs a networked match between two characters. SetPlayer stores each character by playerNumber
 * and subscribes to its death. The first death unsubscribes both and sends RFC_FinishGame with the
 * survivor's number. Every peer then stores the winner and loser as JSON in PlayerPrefs, plays the
 * win animation, disconnects and loads the finish scene. AbortMatch instead sends every peer back
 * to the server menu.
 */
using UnityEngine;
using System.Collections;
using CallaRio;

public class GameController : TNBehaviour {
	#region components
	public AbstractCharacter player1;
	public AbstractCharacter player2;
	public GameObject popupClose;
	#endregion
	
	[HideInInspector]
	public float timer;
	private float oldTimer;
	bool endMatch;
	
	public float duration = 90; // duration of the match

	void Awake () {
		/// FRAMERATE ////
		Application.targetFrameRate = 60;
		////////////
	}

	public void SetPlayer (AbstractCharacter character) {
		if (character.param.playerNumber == 1) {
			player1 = character;
			player1.onDeath += EndGame;
		} else {
			player2 = character;
			player2.onDeath += EndGame;
		}
	}

	void EndGame (AbstractCharacter character) {
		popupClose.SetActive(false);
		
		player1.onDeath -= EndGame;
		player2.onDeath -= EndGame;
		if (player1 == character) {
			// player1 died, so 2 is sent as the winner. The RFC goes to all players, this one
			// included, so every peer runs the same finish path.
			tno.Send(ConstantKey.RFC_FinishGame, TNet.Target.AllSaved, 2);
		}
		else {
			tno.Send(ConstantKey.RFC_FinishGame, TNet.Target.AllSaved, 1);
		}
	}
	
	// When button close key is activated
	// just for android and computer which use Escape key to Close
	void OnApplicationQuit () {
		AbortMatch();
	}
	
	public void AbortMatch() {
		Debug.Log ("Abort Match Enter! TNManager.players.Count: " + TNManager.players.Count);
		// While players are listed, this peer goes through the same delayed disconnect that the
		// RFC triggers on the others. Otherwise it disconnects and loads the menu at once.
		if (TNManager.players.Count >= 1) {
			if (TNManager.isHosting) {
				Debug.Log("I'm the server, and I'm telling to the clients to return to the server scene");
				tno.Send (ConstantKey.RFC_OnLoadServerMenu, TNet.Target.Others);
			}
			RFC_OnLoadServerMenu();
			popupClose.SetActive(false);
			Debug.Log("Abort Match SafeExit sent!");
		} else{
			if(Pause.isPaused) {
				Pause.ResetPause();
			}
			TNManager.Disconnect();
			if(!Application.loadedLevelName.Equals("2_ServerMenu")) {
				Application.LoadLevel("2_ServerMenu");
			}	
		}
	}
	
	[TNet.RFC(ConstantKey.RFC_OnLoadServerMenu)]
	private void RFC_OnLoadServerMenu () {
		if(Pause.isPaused) {
			Pause.ResetPause();
		}
		StartCoroutine(DisconnectAndLoadServerLevelCoroutine());
		Debug.Log("Match aborted by server");
	}
	
	IEnumerator DisconnectAndLoadServerLevelCoroutine(){
		// The one-second wait gives the RFC just sent to the other peers time to leave before this
		// peer disconnects.
		yield return StartCoroutine(IZUtility.WaitForRealSeconds(1f));
		TNManager.Disconnect();
		yield return StartCoroutine(IZUtility.WaitForRealSeconds(.5f));
		if(!Application.loadedLevelName.Equals("2_ServerMenu")) {
			Application.LoadLevel("2_ServerMenu");
		}	
	}
	
	[TNet.RFC(ConstantKey.RFC_FinishGame)]
	void RFC_FinishGame (int playerWinner) {
		
		// Unsubscribing again stops a later death from sending a second result. The null checks
		// allow for a character that was never set.
		if(player1){
			player1.onDeath -= EndGame;
		}
		if(player2){
			player2.onDeath -= EndGame;
		}

		if(playerWinner == 1) {
			// FinishPanelGUI in the finish scene reads these two keys and deletes them.
			PlayerPrefs.SetString("Winner", player1.param.ToJSONObject().ToString());
			PlayerPrefs.SetString("Loser", player2.param.ToJSONObject().ToString());
			StartCoroutine(FinishingGame(player1));
		} else {
			PlayerPrefs.SetString("Winner", player2.param.ToJSONObject().ToString());
			PlayerPrefs.SetString("Loser", player1.param.ToJSONObject().ToString());
			StartCoroutine(FinishingGame(player2));
		}
	}
	IEnumerator FinishingGame (AbstractCharacter winner) {
		// Timeline: 1.5 s until the win animation, then 3 s more before the effects channel fades
		// over 0.7 s. The host waits another 0.5 s. Then the peer disconnects, and the finish
		// scene loads 0.2 s later.
		yield return StartCoroutine(IZUtility.WaitForRealSeconds(1.5f));
		winner.brain.Winning ();
		yield return StartCoroutine(IZUtility.WaitForRealSeconds(3f));
		AudioLogic.StopChannel(Channel.Fx, .7f);
		
		if(TNManager.isHosting){
			yield return StartCoroutine(IZUtility.WaitForRealSeconds(.5f));
		}
		
		TNManager.Disconnect();
		
		yield return StartCoroutine(IZUtility.WaitForRealSeconds(.2f));
		Application.LoadLevel ("4_FinishLevel");	
	}
}
