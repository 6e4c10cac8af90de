/*
 * Sets up a single-player match against the scene's AI. Start spawns the character named in
 * PlayerPrefs at this transform, tunes its sight, and makes it every AI's target. Tracking events
 * from the scene's TrackableEventHandler pause the game when the marker is lost and resume it when
 * the marker is found.
 */
using UnityEngine;
using CallaRio;

public class SinglePlayerController : MonoBehaviour {
	
	public LayerMask					cameraMaskLayer;
	TrackableEventHandler			trackable;
	private bool isFirstRun = true;

	#region awake & events
	void Awake(){
		// Looked up in Awake so that OnEnable, which runs right after, can subscribe to it.
		trackable = FindObjectOfType<TrackableEventHandler>();
		
	}
	
	void OnEnable(){
		trackable.onTrackingFound += OnTrackingFound;
		trackable.onTrackingLost += OnTrackingLost;
	}
	
	void OnDisable(){
		trackable.onTrackingFound -= OnTrackingFound;
		trackable.onTrackingLost -= OnTrackingLost;
	}
	#endregion
	
	void Start () {
		GameObject template = IZUtility.LoadPrefabFromResources(IZUtility.GetCharacterParameterFromPP().characterName);
	
		// Instantiate the gameobject
		GameObject instanceGo = Instantiate(template, transform.position, transform.rotation) as GameObject;
	
		CharacterBrain instanceCharacter = instanceGo.GetComponent<CharacterBrain>();
	
		// The sight sees only cameraMaskLayer, within a 115-degree view angle and a 20-unit
		// trigger radius.
		instanceCharacter.sight.sightLayer = cameraMaskLayer;
		instanceCharacter.sight.fieldOfViewAngle = 115;
		instanceCharacter.sight.alsoTrigger = true;
		instanceCharacter.sight.viewRangeCollider.radius = 20;

		// Every AI opponent in the scene hunts the spawned character; whoever dies first ends the game.
		AbstractCharacter player = instanceGo.GetComponent<AbstractCharacter>();
		foreach(AIBrain ai in FindObjectsOfType<AIBrain>()) {
			AbstractCharacter opponent = ai.GetComponent<AbstractCharacter>();
			ai.SetTarget(player);
			player.onDeath += dead => GUIController.Instance.FinishGame(opponent, dead);
			opponent.onDeath += dead => GUIController.Instance.FinishGame(player, dead);
		}
	}
	
	public void OnTrackingFound(){
		// Pause state is left alone while the tracker is quitting or a level is loading.
		if(!trackable.isQuitting && !Application.isLoadingLevel) {
			Pause.UnPauseGame();
		}
	}
	
	public void OnTrackingLost(){
		
		// The first tracking-lost event only clears isFirstRun, so pausing starts with the second
		// one.
		if(isFirstRun) {
			isFirstRun = false;
			return;
		}
		
		if(!trackable.isQuitting && !Application.isLoadingLevel) {
			Pause.PauseGame("Please, hold the marker in camera view");
		}	
	}
	
	public void Abort(){
		if(Pause.isPaused) {
			Pause.ResetPause();
		}
		Application.LoadLevel("1_SelectCharacter");
	}
}
