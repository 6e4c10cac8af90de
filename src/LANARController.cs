/*
 * Keeps a two-player AR match paused while any player cannot see the marker. Each peer reports
 * marker found or lost to the host by RFC. The host keeps trackingLostCounter as the number of
 * peers not tracking, and its CheckLostTracking loop pauses or unpauses everyone when the counter
 * crosses zero. A joining player adds a temporary count that WaitPlayer2 removes after five
 * seconds, and a leaving player lowers it. Once in a channel, each peer spawns its own character
 * at the host's or the guest's spawn point.
 */
using System.Collections;
using CallaRio;
using UnityEngine;

using TNet;

public class LANARController : TNBehaviour
{    
    public Transform p1SpawnPoint;
    public Transform p2SpawnPoint;

	private TrackableEventHandler trackableEvent;
    public int trackingLostCounter;

	private UIElementController uiElementController;

	private AbstractCharacter[] abstractCharacters;

	public bool battleEnabled;

	//Used to avoid invoke lost tracking event on the first run
	private bool isFirstRun = true;

    private string _characterName = "TRex";
	private string pauseMessage = "Please, hold the marker in camera view";

	public bool sendRfcToClient = true;
	
	private void Awake()
	{        
		TNManager.SetTimeout(120);
		trackableEvent = GetComponent<TrackableEventHandler>();
		uiElementController = FindObjectOfType(typeof(UIElementController)) as UIElementController;
		
        StartCoroutine(waitForConnection()); 
	}
	
    protected IEnumerator waitForConnection(){
        // Polls each frame until TNet has joined a channel, since isHosting only decides the role
        // and spawn point after that.
        while (!TNManager.isInChannel) { 
            yield return null;
        }
        if(TNManager.isHosting){
		    StartCoroutine(CheckLostTracking());
        } else {
            pauseMessage = "Ready!";

            WaitingRoutine.ChangeCurrentWaitingText(pauseMessage);
        }
        
        
        InstantiatePlayer();
    }
    
    private void InstantiatePlayer()
	{        
        GameObject go = IZUtility.LoadPrefabFromResources(IZUtility.GetCharacterParameterFromPP().characterName);

        if(TNManager.isHosting){
            // The host spawns at p1 and the guest at p2, using the character name from IZUtility's
            // character parameter; the false argument creates a non-persistent object.
            TNManager.Create(go, p1SpawnPoint.position, p1SpawnPoint.rotation, false);
        } else {
            TNManager.Create(go, p2SpawnPoint.position, p2SpawnPoint.rotation, false);
        }
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        // OnEnable runs after Awake, so trackableEvent is already assigned when the handlers are
        // attached here.
        trackableEvent.onTrackingFound += OnTrackingFound;
        trackableEvent.onTrackingLost += OnTrackingLost;
    }
	
	private void OnDisable()
	{
		trackableEvent.onTrackingFound -= OnTrackingFound;
		trackableEvent.onTrackingLost -= OnTrackingLost;
	}
	
    //Check whether there if someone lost the target
	private IEnumerator CheckLostTracking()
    {
        while (true)
        {
            // Runs every frame, on the host only. The isPaused checks make each pause or unpause
            // fire once per crossing of zero. OthersSaved keeps the RFC on the server so players
            // joining later also get the latest state, and the direct call applies it locally.
            if ( trackingLostCounter > 0 ){
                if(!Pause.isPaused) {
                    tno.Send(ConstantKey.RFC_OnPauseGame, Target.OthersSaved);
                    RFC_OnPauseGame();
                }
            } else {
                if(Pause.isPaused) {
                    tno.Send(ConstantKey.RFC_OnUnPauseGame, Target.OthersSaved);
                    RFC_OnUnPauseGame();
                } 
            }
            yield return null;
        }
    }
	
    private void OnTrackingFound()
	{
        //Send a RFC Call to host(receiver: active players only) informing that player is tracking
        if (TNManager.isConnected && !trackableEvent.isQuitting && !Application.isLoadingLevel) { 
            // The host also sends to Target.Host, so its own marker events reach the same counter
            // through OnNetworkTrackingFound.
            tno.Send(ConstantKey.RFC_OnTrackingFound, Target.Host, TNManager.playerID);

            // Still being paused after this peer regained the marker means the other player is the
            // one not tracking, so the waiting text says so.
            if(Pause.isPaused){
                pauseMessage = "Please wait, your opponent lost the marker";

                WaitingRoutine.ChangeCurrentWaitingText(pauseMessage);
            }
        }    
    }
    
    private void OnTrackingLost()
	{
        //Used to avoid invoke lost tracking event on the first run
		if (isFirstRun) {
			isFirstRun = false;
            return;
		}

        if (TNManager.isConnected) {            
            if (!trackableEvent.isQuitting && !Application.isLoadingLevel) {
                Debug.Log("OnTrackingLost " + TNManager.playerID);

                //Send a RFC Call to host(receiver: active players only) informing that player lost the marker
                tno.Send(ConstantKey.RFC_OnTrackingLost, Target.Host, TNManager.playerID);

                pauseMessage = "Please, hold the marker in camera view";
            
                WaitingRoutine.ChangeCurrentWaitingText(pauseMessage);
            } else {
                Debug.Log("OnTrackingLost isQuitting == true on" + TNManager.playerID);
            }
        }
	}

    //Executed when a player join the match / channel
    private void OnNetworkPlayerJoin(Player player){
        Debug.Log(player.id + " Player " + player.name + " join the match!");
        
        // If the match was already paused, the pause is sent again so it reaches the others, the
        // newcomer included.
        if( trackingLostCounter > 0){
            tno.Send(ConstantKey.RFC_OnPauseGame, Target.OthersSaved);
        }
        // Counts the newcomer as not tracking, which keeps the game paused until WaitPlayer2
        // removes this count after its grace period.
        trackingLostCounter++;

        pauseMessage = "Please wait, player joining the match";
        WaitingRoutine.ChangeCurrentWaitingText(pauseMessage);
        StartCoroutine(WaitPlayer2());
    }

    //Executed when a player leave the match / channel
    private void OnNetworkPlayerLeave(Player player){
        if(player != null) {
            Debug.Log(player.id + " Player " + player.name + " leave the match!");
        }
        // If this peer tracks, any remaining count belonged to the leaver and drops to 0. If this
        // peer does not track, only its own count of 1 can remain; for example, 2 becomes 1.
        if(trackableEvent.isTracking && trackingLostCounter > 0)
        {
            Debug.Log("Player " + player.id + " leave the game in pause!");
            trackingLostCounter = 0;
        }
        else if(!trackableEvent.isTracking && trackingLostCounter > 1)
        {
            trackingLostCounter = 1;
        }
    }

    [RFC(ConstantKey.RFC_OnTrackingFound)] 
    void OnNetworkTrackingFound (int player)
    {
        Debug.Log("+++Player " + player + " OnNetworkTrackingFound!");
        if(trackingLostCounter > 0){
            // Floored at 0 so a found report without a matching lost report, such as after a reset
            // on leave, cannot make the counter negative.
            trackingLostCounter--;
        }
    }

    [RFC(ConstantKey.RFC_OnTrackingLost)] 
    void OnNetworkTrackingLost (int player)
    {
        Debug.Log("---Player " + player + " OnNetworkTrackingLost!");
        trackingLostCounter++;
    }
    
    [RFC(ConstantKey.RFC_OnPauseGame)]
    private void RFC_OnPauseGame()
    {
        Debug.Log("OnPauseGame on player " + TNManager.player.id + " " + Pause.isPaused);
        // Shows whatever pauseMessage this peer last set, so the text depends on which tracking
        // event ran here last.
        Pause.PauseGame(pauseMessage);
    }
    
    [RFC(ConstantKey.RFC_OnUnPauseGame)]
    private void RFC_OnUnPauseGame()
    {
        Debug.Log("OnUnPauseGame on player " + TNManager.player.id + " " + Pause.isPaused);
        Pause.UnPauseGame();
    }

    //RFC used to keep in sync the current status(tracking/not tracking) of both players 
    [RFC(ConstantKey.RFC_TrackingLostUpdate)]
    private void RFC_TrackingLostUpdate(int remoteTrackingLostCounter)
    {
        Debug.Log("RFC_TrackingLostUpdate on player " + remoteTrackingLostCounter);
        // Replaces the local count outright with the sender's value rather than adding to it.
        this.trackingLostCounter = remoteTrackingLostCounter;
    }
	
    #region WaitP2
	private IEnumerator WaitPlayer2()
	{
        System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
        stopwatch.Start();
        // Stopwatch measures wall-clock time. Elapsed.Seconds is only the seconds part, but that
        // equals the total for so short a wait, so the loop ends after five seconds.
        while (stopwatch.Elapsed.Seconds < 5){ 
            yield return null;
        }
        stopwatch.Stop();
        
        Debug.Log("WaitPlayer2 finish, let the match begins!!!");

        // Removes the count added in OnNetworkPlayerJoin; if the new player is not tracking, their
        // own RFC 2 has already added it back. Guarded like OnNetworkTrackingFound, because the new
        // player's RFC 1 may already have removed it within the grace.
        if(trackingLostCounter > 0){
            trackingLostCounter--;
        }
        pauseMessage = "Please wait, your opponent lost the marker";
        WaitingRoutine.ChangeCurrentWaitingText(pauseMessage);        
	}	
    #endregion	
}
