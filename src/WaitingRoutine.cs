using UnityEngine;
using System.Collections;

/// <summary>
/// The Waiting Routine reemplaces every "loading" screen. This is a Singleton created 
/// while the scene is loaded.
/// </summary>
[Prefab]
public class WaitingRoutine : IZSingleton<WaitingRoutine> {

	
	/// <summary>
	/// The events layer used for NGUI and the <see cref="UICamera"/>.
	/// </summary>
	[Tooltip("The events layer used for NGUI and the UICamera.")]
    public string NGUILayer = "GUI";
	public string waitText = "Waiting";
	public bool waitingPoints = true;
	/// <summary>
	/// Clearing this ends WaitingCoroutine and hides the panel on the next frame.
	/// </summary>
	public static bool isWaiting = false;
	
	public int counter = 0;
	
    public GameObject panelWaitingGO;
    public GameObject panelConnectionGO;

    public UILabel labelWait;
    private string currentWaitText;
    public UILabel labelError;
    /// <summary>
    /// Number of Waiting calls not yet matched by StopWaiting. The overlay stays up until this
    /// reaches zero.
    /// </summary>
    private static int countWaiting = 0;

	private static string connectionProblemText = "Connection problem! Try later.";
	private static float connectionProblemTime = 2f;
	
	public override void Init() {
		CenterOnNGUICamera();
        currentWaitText = waitText;
	}

    void Update() {
        // Mirrors the static counter into a field that is visible in the inspector.
        counter = countWaiting;
    }
    
    /// <summary>
	/// Whens the level loaded.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		CenterOnNGUICamera();
	}
	
	
	/// <summary>
	/// Centers on NGUI camera.
	/// </summary>
	public static void CenterOnNGUICamera() {
		UICamera nguiCam = UICamera.FindCameraForLayer(LayerMask.NameToLayer(Instance.NGUILayer));
		CenterOnNGUICamera(nguiCam);
	}


    /// <summary>
    /// Centers on NGUI camera.
    /// </summary>
    /// <param name="nguiCam">NGUI camera</param>
	public static void CenterOnNGUICamera(UICamera nguiCam) {
		if(nguiCam) {
			// Parents to the camera only to copy its position at unit scale, then detaches after
			// anchoring.
			Instance.transform.parent = nguiCam.transform;
			Instance.transform.localScale = Vector3.one;
			Instance.transform.position = nguiCam.transform.position;

            Instance.panelWaitingGO.GetComponent<UIPanel>().SetAnchor(nguiCam.transform);
            Instance.panelConnectionGO.GetComponent<UIPanel>().SetAnchor(nguiCam.transform);
            Instance.transform.parent = null;
		} else {
			Debug.LogError("WaitingRoutine need a UICamera in the scene and a correct GUI Layer parameter to work properly.");
		}
	}
    
    /// <summary>
	/// Waiting Routine
	/// </summary>
    public static void Waiting() {
		Waiting(Instance.waitText, Instance.waitingPoints);
    }
	
	/// <summary>
	/// Waiting the specified waitingText and enableWaitingPoints.
	/// </summary>
	/// <param name='waitingText'>
	/// Custom text for the label
	/// </param>
	/// <param name='enableWaitingPoints'>
	/// Enable the waiting points
	/// </param>
	public static void Waiting(string waitingText, bool enableWaitingPoints) {
		// Nested calls only raise the count. A running overlay keeps its original text, and
		// ChangeCurrentWaitingText is the way to change it.
		countWaiting++;
        if(!isWaiting) {
			Instance.StartCoroutine(Instance.WaitingCoroutine(waitingText, enableWaitingPoints));
		}
    }

    /// <summary>
    /// Stop the waiting routine
    /// </summary>
    public static void StopWaiting() {
        if(countWaiting > 0) {
            countWaiting--;
            if (countWaiting == 0) {
                isWaiting = false;
            }
        } else {
            isWaiting = false;
        }
    }

	public static void ConnectionProblem(string textLabel, float timeToShow) {
		connectionProblemText = textLabel;
		// The coroutine reads these statics before its first yield, so later calls don't alter a
		// timer that is already running.
		connectionProblemTime = timeToShow;
		Instance.StartCoroutine(Instance.ConnectionProblemCoroutine());
    }
    
    public static void ChangeCurrentWaitingText(string text) {
		if (!Instance.currentWaitText.Equals(text)) {
			Instance.currentWaitText = text;
			Instance.labelWait.text = Instance.currentWaitText;
		}
    }

    /// <summary>
    /// When isWaiting is true, show the waiting panel with waiting text
    /// </summary>
    IEnumerator WaitingCoroutine (string waitLabelText, bool waitingLoadingPoints) {
        isWaiting = true;
		
		panelWaitingGO.SetActive(true);
        
        currentWaitText = waitLabelText;
        labelWait.text = currentWaitText;

        float t = 0;
        int i = 0;
        while (isWaiting) {
            // Adds a dot every 0.6 s for four ticks and resets to the plain text on the fifth,
            // giving roughly a 3 s cycle.
            if (t > 0.6f) {
                if (waitingLoadingPoints) {
                    i++;
                    if (i > 4) {
                        labelWait.text = currentWaitText;
                        i = 0;
                    } else {
                        labelWait.text += ".";
                    }
                }
                t = 0;
            } else { 
                t += Time.deltaTime;
            }
            yield return null;
        }
		
        panelWaitingGO.SetActive(false);
    }
	
	/// <summary>
    /// When the coroutine is called, show the error label for the given time.
    /// </summary>
	IEnumerator ConnectionProblemCoroutine () {
		panelConnectionGO.SetActive(true);
		
		// Saves the label's position and text and restores them after the delay. The pivot is
		// always set back to Left.
		Vector3 oldPos = labelError.transform.localPosition;
        labelError.pivot = (UIWidget.Pivot.Center);
        labelError.transform.localPosition = Vector3.zero;
		string oldText = labelError.text;
        labelError.text = connectionProblemText;
		
		yield return new WaitForSeconds(connectionProblemTime);
		
		labelError.pivot = (UIWidget.Pivot.Left);
        labelError.text = oldText;
        labelError.transform.localPosition = oldPos;
        labelError.MakePixelPerfect();
		
		panelConnectionGO.SetActive(false);
    }
}
