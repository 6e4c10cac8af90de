/*
 * Drives the lobby menu for LAN matches over TNet. The TNLobbyClient change event fills a table
 * with one button per discovered server, and pressing a button connects to that entry.
 * StartLocalServer instead hosts a server named after the device and connects to it, either once
 * it appears in the lobby list or directly by local address. TNet's network callbacks then join
 * channel 1 and cap it at two players when hosting. On failure they stop any local server and
 * rebuild the table.
 */
using UnityEngine;
using TNet;
using System.Collections;
using CallaRio;

public class LANARServerMenu : MonoBehaviour
{
	public GameObject serverPanel;
	public GameObject serverButtonPrefab;
	public UITable serverGrid;
	
	public GameObject serverSeekingUI;
	public UIButton startServerBtn;
	
	public bool autoConnectToFirstServer = false;
	private bool _autoConnectToFirstServer = false;
	
	private List<ServerList.Entry> serverList;
	
	public int serverTcpPort = 5127;
	public string mMessage = string.Empty;

	public string NGUILayer = "GUI";

	private void Awake() {
		Application.targetFrameRate = 30;

	}

	void Start ()
	{
		if (Application.isPlaying)
		{
			ResetServerMenu();
			
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
			// Random.Range with ints excludes the upper bound, so the client UDP port is 10000 to
			// 49999.
			int udpPort = Random.Range(10000, 50000);
			TNManager.StartUDP(udpPort);
			TNManager.SetTimeout(120);

			serverList = new List<ServerList.Entry>();
		}
	}

	void OnEnable()
	{
		TNLobbyClient.onChange += CheckServerList;
	}

	void OnDisable()
	{
		TNLobbyClient.onChange -= CheckServerList;

		if(serverPanel) {
			serverPanel.SetActive(false);
		}
	}

	private void ResetServerMenu()
	{
		serverPanel.SetActive(true);
		CenterOnNGUICamera();
		_autoConnectToFirstServer = autoConnectToFirstServer;		
	}

	//Sets the server menu at UICamera with correct layer.
	// The menu must be at scene root(no parent)
	private void CenterOnNGUICamera(){

		UICamera guiCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(NGUILayer));	
		UIPanel panel = serverPanel.GetComponentInParent<UIPanel>();
		
		if(guiCamera)
		{
			// Parenting to the NGUI camera for a moment gives the menu the camera's scale and
			// position; the panel is then anchored, and the menu returns to the scene root.
			transform.parent = guiCamera.transform;
			transform.localScale = Vector3.one;
			transform.position = guiCamera.transform.position;
			panel.SetAnchor(guiCamera.gameObject);
			transform.parent = null;
		} 
		else {
			Debug.LogError("ServerMenu need a UICamera in the scene and a correct GUI Layer parameter to work properly.");
		}
	}

	private void OnLevelWasLoaded(int levelIndex)
	{
		// Only the scene named 2_ServerMenu shows the menu; every other loaded scene hides it.
		if (Application.loadedLevelName == "2_ServerMenu")
		{
			ResetServerMenu();
		}
		else
		{
			serverPanel.SetActive(false);
		}
	}

	public void StartLocalServer()
	{		
		if (!TNServerInstance.isActive)
		{
			// The server's UDP port is drawn from 10000 to 39999, apart from the client port
			// picked in Start.
			int udpPort = Random.Range(10000, 40000);

			TNLobbyClient lobby = GetComponent<TNLobbyClient>();
			// Without a TNLobbyClient on this object, the lobby port given to the server is 0.
			int remotePort = (lobby != null) ? lobby.remotePort : 0;

			TNServerInstance.Start(serverTcpPort, udpPort, remotePort, null, true);
			TNServerInstance.serverName = SystemInfo.deviceName;
			
			mMessage = "Server started";			

			// On a LAN the client waits for the new server to show up in the lobby list before
			// connecting; otherwise it connects straight to this device's local address.
			if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
				StartCoroutine(AutoConnectToLocalServer());			
            
				Debug.Log("******* ReachableViaLocalAreaNetwork *********");
			} else {
				Debug.Log("******* NOT ReachableViaLocalAreaNetwork *********");
				SetPlayerData();
				TNManager.Connect(Tools.localAddress.ToString());
			}
			
			// Cleared so CheckServerList does not auto-connect to some other listed server while
			// this one is being joined.
			_autoConnectToFirstServer = false;
		}
		else
		{
			// Calling this while a server is already active stops it instead.
			TNServerInstance.Stop("server.dat");
		}
	}

	private IEnumerator AutoConnectToLocalServer()
	{
        WaitingRoutine.Waiting();

        while (!TNServerInstance.isActive) yield return null;
        Debug.Log("TNServerInstance is Active");

        while (!TNLobbyClient.isActive) yield return null;
        Debug.Log("TNLobbyClient is Active");
		
		while (TNLobbyClient.knownServers.list.size == 0) yield return null;
		
		if (!TNManager.isConnected)
		{
			bool notFound = true;
			// Rescans the known servers every frame until an entry has this device's server name.
			// break leaves the scan, and the cleared flag ends the outer loop after the next
			// yield.
			while (notFound)
			{
				for (int i = 0; i < TNLobbyClient.knownServers.list.size; i++)
				{
                    ServerList.Entry ent =  TNLobbyClient.knownServers.list[i] ;
					if (ent.name.Equals(TNServerInstance.serverName))
					{
						Debug.Log("TNLobbyClient.knownServers.list.size: " + TNLobbyClient.knownServers.list.size + "\n" + ent.internalAddress + " localaddress: "+ Tools.localAddress );
						Debug.Log(ent.name + " localserver name: " + TNServerInstance.serverName + " playerCount: " + ent.playerCount);
						
						notFound = false;
						
						if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
							ConnectServer(ent);
			
							Debug.Log("******* ReachableViaLocalAreaNetwork *********");
						} else {
							Debug.Log("******* NOT ReachableViaLocalAreaNetwork *********");
							SetPlayerData();
							TNManager.Connect(Tools.localAddress.ToString());
						}
						
						break;
					}
				}							
				yield return null;
			}
		}
		else
		{
			Debug.Log("Already connected to a server, stop the local server instance.");
			// If a connection already exists by now, the local server goes unused and is stopped.
			TNServerInstance.Stop();
		}		
	}

	private void CheckServerList()
	{
		// Lobby updates are ignored while the panel is hidden, as it is after joining a channel.
		if (!serverPanel.gameObject.activeSelf) return;
		
		if (TNLobbyClient.isActive)
		{
			serverList = TNLobbyClient.knownServers.list;			
			ShowServerTable();
			
			if (_autoConnectToFirstServer && !TNManager.isConnected && !TNManager.isTryingToConnect)
			{
				AutoConnectToFirstServer();
			}
		}
	}

	private void ShowServerTable()
	{
		if (serverList.size > 0)
		{
			serverSeekingUI.SetActive(false);

			for (int i = 0; i < serverGrid.transform.childCount; i++)
			{
				// Destroy is deferred to the end of the frame, so childCount stays fixed during
				// the loop and every old button is removed.
				Destroy(serverGrid.transform.GetChild(i).gameObject);
			}
			
			Debug.Log("Servers " + serverList.size);
			
			for (int i = 0; i < serverList.size; i++)
			{
				GameObject obj = NGUITools.AddChild(serverGrid.gameObject, serverButtonPrefab);
				// The button's name is its index in serverList, which ConnectToServer parses back
				// when the button is clicked.
				obj.name = i.ToString();
				UIButton button = obj.GetComponent<UIButton>();
				button.onClick.Add(new EventDelegate(ConnectToServer));

				UILabel label = obj.GetComponentInChildren<UILabel>();
				label.text = serverList[i].name;
			}
			
			serverGrid.repositionNow = true;
		}
		else
		{
			if (serverGrid.transform.childCount > 0)
			{
				ClearGrid();
			}
			
			serverSeekingUI.SetActive(true);
		}
	}

	private void ClearGrid()
	{
		for (int i = 0; i < serverGrid.transform.childCount; i++)
		{
			Destroy(serverGrid.transform.GetChild(i).gameObject);
		}
	}

	public void ConnectToServer()
	{
		int index = 0;
		// If the name does not parse, TryParse leaves index 0 and the first server is used.
		int.TryParse(UIButton.current.name, out index);
		WaitingRoutine.Waiting("Connecting to player " + serverList[index].name, false);
		
        ConnectServer(serverList[index]);
	}
	
	private void ConnectServer(ServerList.Entry ent)
	{
		SetPlayerData();
        // Both the external and the internal address of the entry are passed, after the character
        // name is set as player data.
        TNManager.Connect(ent.externalAddress, ent.internalAddress);
		
        Debug.Log("Connecting to " + ent.externalAddress+ " " +ent.internalAddress);
	}
    
    private void SetPlayerData(){
        TNManager.playerData = CallaRio.IZUtility.GetCharacterParameterFromPP().characterName;
		TNManager.SyncPlayerData();
	}

    public IEnumerator StopServer()
    {
        // Waits half a second before stopping and again before clearing the table, then resets any
        // pause and enables the start button that OnNetworkError disables.
        yield return StartCoroutine(IZUtility.WaitForRealSeconds(.5f));

        Debug.Log("Before Stopping Server! ");

		TNServerInstance.Stop();  

        Debug.Log("StopServer Server Stopped! Exit");

		mMessage = "Server stopped";		
		
        yield return StartCoroutine(IZUtility.WaitForRealSeconds(.5f));

        // A new empty list: serverList may be the lobby client's own list of known servers.
        serverList = new List<ServerList.Entry>();
		ShowServerTable();
		
        if(Pause.isPaused){
            Pause.ResetPause();
        }

		startServerBtn.isEnabled = true;
    }

	#region Events
	private void OnNetworkConnect(bool success, string message)
	{		
        if (success)
		{			
			Debug.Log("TNManager.channelID " + TNManager.channelID);            

            if (!PlayerPrefs.HasKey("IAM")){
                // Both branches join channel 1; the IAM PlayerPrefs key only selects which level
                // name is passed.
                TNManager.JoinChannel(1, "3_Level");
            }
            else {
                TNManager.JoinChannel(1, "3_Level_IAM");
            }
		}
		else
		{
			WaitingRoutine.StopWaiting();
			// On failure the waiting screen gives way to an error shown for 1.5 s, any running
			// local server is stopped, and the table is rebuilt from the lobby list.
			WaitingRoutine.ConnectionProblem(message, 1.5f);
			if(TNServerInstance.isActive)
            {
                StartCoroutine(StopServer());
            }

			ClearGrid();
			serverSeekingUI.SetActive(true);
			CheckServerList();
		}

		mMessage = message;
	}

	private void OnNetworkDisconnect()
	{		
        if(TNServerInstance.isActive)
        {
            StartCoroutine(StopServer());
        } else {
            if (Pause.isPaused) {
                Pause.ResetPause();
            }
        }

		ClearGrid();		
		serverSeekingUI.SetActive(true);
		CheckServerList();
		
		mMessage = "OnNetworkDisconnect Disconnected!";
		Debug.Log(mMessage);        
		
		WaitingRoutine.StopWaiting();
	}

	private void OnNetworkJoinChannel(bool success, string message)
	{
		WaitingRoutine.StopWaiting();
		
		if (success)
		{
			serverPanel.SetActive(false);
			// Only the host caps the channel at two players.
			if(TNManager.isHosting)
				TNManager.SetPlayerLimit(2);
		}
		else
		{
			WaitingRoutine.ConnectionProblem(message, 2.0f);
			TNManager.Disconnect();
			if(TNServerInstance.isActive)
            {
                StartCoroutine(StopServer());
            }
		}

		Debug.Log("OnNetworkJoinChannel: " + message);
	}

	private void OnNetworkLeaveChannel()
	{
		Debug.Log("OnNetworkLeaveChannel Enter!");
	}

	private void OnNetworkError(string message)
	{
		mMessage = message;
        
		Debug.Log(message);
		
		if (TNServerInstance.isActive)
        {
            // The start button stays disabled until StopServer finishes and enables it again.
            startServerBtn.isEnabled = false;
            StartCoroutine(StopServer());
        }		
	}

	private void AutoConnectToFirstServer()
	{
        Debug.Log ("AutoConnectToFirstServer 0");
		// Connects to the first listed server; with an empty list it only refreshes the table,
		// which shows the seeking UI.
		if (TNLobbyClient.knownServers.list.size >= 1)
		{
			ConnectServer(TNLobbyClient.knownServers.list[0]);
			Debug.Log("AutoConnectToFirstServer 1 Connecting to " + TNLobbyClient.knownServers.list[0].externalAddress.ToString()+ " " + TNLobbyClient.knownServers.list[0].internalAddress.ToString());
		} else {
			ShowServerTable();
		}
	}
	#endregion
}
