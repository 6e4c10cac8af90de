/*
 * Saves and restores a customizable character scene as a JSON array in PlayerPrefs. Each SaveItem
 * registers with the SaveSceneManager singleton while enabled and tracks its shown body, mane and
 * tail variants, eye and mark textures, horn and wings, and their colors. Save writes every
 * registered item's ToJSON under one key. Load reads the array back, finds each entry's object by
 * name or instantiates it from Resources, and hands the entry to that object's FromJSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SaveItem : MonoBehaviour {

	public string	rootName;
	/// <summary>
	/// When true, ToJSON writes a prefab name, and Load instantiates the item from Resources
	/// instead of finding it in the scene.
	/// </summary>
	public bool 	isPrefab;
	#region components
	/// <summary>
	/// FindObjectHideOthers keeps only the element at the matching current index active.
	/// </summary>
	public GameObject[]	bodies;
	public GameObject[]	hairs;
	public GameObject[]	tails;
	public GameObject	eyes;
	/// <summary>
	/// The eyes and the tattoo each keep one object and swap its texture instead of switching
	/// objects.
	/// </summary>
	public Texture[] 	eyesTextures;
	public GameObject	tattoo;
	public Texture[] 	tattooTextures;
	public GameObject	horn;
	public GameObject	wings;
	#endregion
	#region current value
	/// <summary>
	/// Indices into the arrays above. currentHorn and currentWings are 0/1 flags that
	/// EnableSwitchObject sets.
	/// </summary>
	public int	currentBody;
	public int	currentHairs;
	public int	currentTail;
	public int	currentEyesTexture;
	public int	currentTattooTexture;
	public int	currentHorn;
	public int	currentWings;
	
	/// <summary>
	/// Colors are set only by ChangeColor and FromJSON, and they persist only through ToJSON.
	/// </summary>
	Color currentBodyColor;
	Color currentHairsColor;
	Color currentTailColor;
	Color currentEyesColor;
	Color currentTattooColor;
	Color currentHornColor;
	Color currentWingsColor;
	#endregion
	/// <summary>
	/// FindObjectOfType returns null when no such component exists, so FromJSON checks before using
	/// it.
	/// </summary>
	GUIControllerCustomize guiControllerCustomize;
	
	protected virtual void Awake () {
		// The root's name without the "(Clone)" that Instantiate adds.
		rootName = transform.root.name.Replace ("(Clone)", string.Empty);
		
		guiControllerCustomize = FindObjectOfType (typeof(GUIControllerCustomize)) as GUIControllerCustomize;
	}
	void OnEnable () {
		// Registration happens on enable, so an item disabled and enabled again is still written out.
		SaveSceneManager.Instance.itemList.Add (this);
	}
	void OnDisable () {
		// Skipped while SaveSceneManager.IsDestroying is set, so teardown doesn't reach back into
		// the manager's list.
		if (!SaveSceneManager.IsDestroying)	SaveSceneManager.Instance.itemList.Remove (this);
	}
	
	public virtual JSONObject ToJSON() {
		JSONObject json = new JSONObject ();
		
		if (isPrefab) {
			json.AddField ("isPrefab", isPrefab);
			// Drops the last 7 characters, the length of "(Clone)". Example: "Pony(Clone)" becomes
			// "Pony", the name that Load passes to GetPrefab.
			json.AddField ("prefab", gameObject.name.Substring (0, gameObject.name.Length - 7));
		}	
		
		// Scene items are found by this name on load, so an item whose name is shared gets no data
		// when Find returns the other object.
		json.AddField ("name", gameObject.name);

		json.AddField ("body", currentBody);
		// The keys differ from the field names ("mane" for hairs, "mark" for tattoo), and FromJSON
		// must read the same set.
		json.AddField ("mane", currentHairs);
		json.AddField ("tail", currentTail);
		json.AddField ("eyes", currentEyesTexture);
		json.AddField ("mark", currentTattooTexture);

		json.AddField ("bodyColor", JSONTemplates.FromColor(currentBodyColor));
		json.AddField ("maneColor", JSONTemplates.FromColor(currentHairsColor));
		json.AddField ("tailColor", JSONTemplates.FromColor(currentTailColor));
		json.AddField ("eyesColor", JSONTemplates.FromColor(currentEyesColor));
		json.AddField ("markColor", JSONTemplates.FromColor(currentTattooColor));

		json.AddField ("horn", currentHorn);
		json.AddField ("wings", currentWings);
		json.AddField ("hornColor", JSONTemplates.FromColor(currentHornColor));
		json.AddField ("wingsColor", JSONTemplates.FromColor(currentWingsColor));

		return json;
	}
	public virtual void FromJSON(JSONObject json) {
		
		if (json == null)	return;
		
		string name = string.Empty;
		json.GetField(ref name, "name", null);
		
		if (!string.IsNullOrEmpty (name))	gameObject.name = name;
		
		// Default loading at begining!
		if (!json.HasField ("mane")) {
			// ToJSON always writes "mane", so its absence means the entry holds no saved look.
			// Index 0 of each array and the horn and wings objects must then exist. The colors are
			// captured first because EnableSwitchObject and FindObjectHideOthers reapply them.
			Debug.Log ("The robot is at its original state, first save!");
			//Get the current color values
			currentBodyColor = bodies [0].GetComponentInChildren<Renderer> ().material.color;
			currentHairsColor = hairs [0].GetComponentInChildren<Renderer> ().material.color;
			currentTailColor = tails [0].GetComponentInChildren<Renderer> ().material.color;
			currentEyesColor = eyes.GetComponentInChildren<Renderer> ().material.color;
			currentTattooColor = tattoo.GetComponentInChildren<Renderer> ().material.color;
			currentHornColor = horn.GetComponentInChildren<Renderer> ().material.color;
			currentWingsColor = wings.GetComponentInChildren<Renderer> ().material.color;

			//Enabse or disable Horn or Wings
			EnableSwitchObject (E_ObjectType.HORN, false);
			EnableSwitchObject (E_ObjectType.WINGS, false);
					
			//Set current Items
			FindObjectHideOthers (bodies, 0);
			FindObjectHideOthers (hairs, 0);
			FindObjectHideOthers (tails, 0);
			FindTextureHideOthers (eyesTextures, 0, eyes);
			FindTextureHideOthers (tattooTextures, 0, tattoo);
		}
		else {
			// Body, mane, tail, eye and mark colors are read before the indices so that
			// FindObjectHideOthers reapplies them. Horn and wings colors arrive later, and
			// EnableSwitchObject reapplies them at the end.
			Debug.Log ("Loading robot");

			//Set the color values
			currentBodyColor = JSONTemplates.ToColor(json.GetField("bodyColor"));
			currentHairsColor = JSONTemplates.ToColor(json.GetField("maneColor"));
			currentTailColor = JSONTemplates.ToColor(json.GetField("tailColor"));
			currentEyesColor = JSONTemplates.ToColor(json.GetField("eyesColor"));
			currentTattooColor = JSONTemplates.ToColor(json.GetField("markColor"));
			
			//Set current Items
			json.GetField(ref currentBody, "body", null);
			// Each index is read just before its part is redrawn, but FindObjectHideOthers colors
			// all parts by their current indices.
			FindObjectHideOthers (bodies, currentBody);
			json.GetField(ref currentHairs, "mane", null);
			FindObjectHideOthers (hairs, currentHairs);
			json.GetField(ref currentTail, "tail", null);
			FindObjectHideOthers (tails, currentTail);
			json.GetField(ref currentEyesTexture, "eyes", null);
			FindTextureHideOthers (eyesTextures, currentEyesTexture, eyes);
			json.GetField(ref currentTattooTexture, "mark", null);
			FindTextureHideOthers (tattooTextures, currentTattooTexture, tattoo);

			currentHornColor = JSONTemplates.ToColor(json.GetField("hornColor"));
			currentWingsColor = JSONTemplates.ToColor(json.GetField("wingsColor"));

			json.GetField(ref currentHorn, "horn", null);
			json.GetField(ref currentWings, "wings", null);
			
			//Enabse or disable Horn or Wings
			EnableSwitchObject (E_ObjectType.HORN, IntToBool (currentHorn));
			EnableSwitchObject (E_ObjectType.WINGS, IntToBool (currentWings));
			
			// Syncs the customize UI toggles with the loaded horn and wings state when that UI
			// exists.
			if (guiControllerCustomize != null) {
				guiControllerCustomize.SetWingsButton(IntToBool (currentWings));
				guiControllerCustomize.SetHornButton(IntToBool (currentHorn));
			}

			UIElementController uiElement = FindObjectOfType(typeof(UIElementController)) as UIElementController;
			if(uiElement != null){
				uiElement.SetCharacter(this.gameObject, IntToBool (currentWings));
				Debug.Log("uiElement found");
			}
			else{
				Debug.Log("uiElement not found");
			}
		}
	}
	
	public bool IntToBool(int input) {
		if (input == 0)	return false;
		else return true;
	}
	
	public void EnableSwitchObject (E_ObjectType componentType, bool enable) {
		switch(componentType){
		case E_ObjectType.WINGS:
			// Stores the flag so that ToJSON saves it. Wings also set canFly on an
			// AbstractCharacter attached to the same object.
			if (enable)	currentWings = 1;
			else		currentWings = 0;
			
			wings.SetActive(enable);
			// Both the horn and wings colors are reapplied, whichever part was toggled.
			ApplyColor(horn, currentHornColor);
			ApplyColor(wings, currentWingsColor);
			AbstractCharacter character = GetComponent<AbstractCharacter>();
			if(character != null) character.param.canFly = enable;
			
			break;
		case E_ObjectType.HORN:
			if (enable)	currentHorn = 1;
			else		currentHorn = 0;
			
			horn.SetActive(enable);
			ApplyColor(horn, currentHornColor);
			ApplyColor(wings, currentWingsColor);
			break;
		default:
			break;
		}
	}
	
	void ApplyColor (GameObject obj, Color color) {
		// Renderer.materials returns this renderer's own material instances, so other objects that
		// share the material keep their color.
		Renderer [] rens = obj.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < rens.Length; i++){
			for(int j = 0; j < rens[i].materials.Length; j++){
				 rens [i].materials [j].color = color;
			}
		}
	}
	
	/// <summary>
	/// Assigns the texture at textureIndex to the first renderer in obj or its children, and no
	/// object is hidden. It returns false when the index is out of range or no renderer exists.
	/// </summary>
	bool FindTextureHideOthers (Texture[] texList, int textureIndex, GameObject obj) {
		bool ok = false;
		
		for (int i=0; i < texList.Length; i++){
			
			if (i == textureIndex){
				Renderer renderer = obj.GetComponentInChildren<Renderer>();
				if(renderer != null){
					renderer.material.mainTexture = texList [i];
					ok = true;
				}
			}
		}		
		return ok;
	}
	
	/// <summary>
	/// Example: index 2 of 4 turns element 2 on and elements 0, 1 and 3 off. Every part's saved
	/// color is then reapplied, so all current indices must be valid, not just objectIndex. An
	/// out-of-range index hides every element and returns false.
	/// </summary>
	bool FindObjectHideOthers (GameObject[] list, int objectIndex) {
		bool ok = false;
		
		for (int i=0; i < list.Length; i++){
			
			if (i == objectIndex){
				//activate desired object
				list[objectIndex].SetActive (true);
				//reapply the saved color
				ApplyColor (bodies[currentBody], currentBodyColor);
				ApplyColor (hairs[currentHairs], currentHairsColor);
				ApplyColor (tails[currentTail], currentTailColor);
				
				ApplyColor (tattoo, currentTattooColor);
				ApplyColor (eyes, currentEyesColor);
				
				ApplyColor(horn, currentHornColor);
				ApplyColor(wings, currentWingsColor);
				
				ok = true;
			}
			else {
				//deactivate all other items in the list
				list [i].SetActive (false);
			}
		}
		
		return ok;
	}
	
	/// <summary>
	/// The index is updated before the redraw because ToJSON saves the index. PAINT, HORN and WINGS
	/// leave the selection unchanged.
	/// </summary>
	public void ChangeObject (int objectIndex, E_ObjectType componentType) {
		switch (componentType) {
			
			case E_ObjectType.BODY:
				currentBody = objectIndex;
				FindObjectHideOthers (bodies, currentBody);
				break;
			case E_ObjectType.EYES:
				currentEyesTexture = objectIndex;
				FindTextureHideOthers (eyesTextures, currentEyesTexture, eyes);
				break;
			case E_ObjectType.MANE:
				currentHairs = objectIndex;
				FindObjectHideOthers (hairs, currentHairs);
				break;
			case E_ObjectType.TAIL:
				currentTail = objectIndex;
				FindObjectHideOthers (tails, currentTail);
				break;
			case E_ObjectType.MARK:
				currentTattooTexture = objectIndex;
				FindTextureHideOthers (tattooTextures, currentTattooTexture, tattoo);
				break;
			case E_ObjectType.PAINT:
				//nothing to do
				break;
		}
	}
	
	/// <summary>
	/// The color is stored before it is applied so that later redraws keep it. Only the active
	/// body, mane or tail variant is recolored, and a variant switched in later gets the stored
	/// color.
	/// </summary>
	public void ChangeColor(Color color, E_ObjectType componentType) {
		
		switch(componentType){
			
			case E_ObjectType.BODY:
				currentBodyColor = color;
				ApplyColor(bodies[currentBody], currentBodyColor);
				break;
			case E_ObjectType.MANE:
				currentHairsColor = color;
				ApplyColor(hairs[currentHairs], currentHairsColor);
				break;
			case E_ObjectType.TAIL:
				currentTailColor = color;
				ApplyColor(tails[currentTail], currentTailColor);
				break;
			case E_ObjectType.EYES:
				currentEyesColor = color;
				ApplyColor(eyes, currentEyesColor);
				break;
			case E_ObjectType.MARK:
				currentTattooColor = color;
				ApplyColor(tattoo, currentTattooColor);
				break;
			case E_ObjectType.HORN:
				currentHornColor = color;
				ApplyColor(horn, currentHornColor);
				break;
			case E_ObjectType.WINGS:
				currentWingsColor = color;
				ApplyColor(wings, currentWingsColor);
				break;
		}
	}
}

public class SaveItemFrame : SaveItem {
	
	/// <summary>
	/// Adds the frame's color under the "color" key, so an ItemFrame must be on the same object.
	/// </summary>
	public override JSONObject ToJSON() {
		JSONObject json = base.ToJSON ();
		json.AddField ("color", JSONTemplates.FromColor(GetComponent<ItemFrame>().color));
		
		return json;
	}
	
	public override void FromJSON(JSONObject json) {
		// The base state loads first, then the frame color from the extra "color" key.
		base.FromJSON (json);
		Color frameColor = JSONTemplates.ToColor (json.GetField ("color"));
		
		GetComponent<ItemFrame>().SetColorFrame (frameColor);		
	}
}

public class SaveItemRoot : SaveItem {
}

public class SaveSceneManager : IZSingleton<SaveSceneManager> {
	/// <summary>
	/// ppSaveToLoad names a PlayerPrefs key whose value is the key of the save data. Example:
	/// ppSaveToLoad "RobotSave" holds "slot1", and "slot1" holds the JSON array.
	/// </summary>
	[StringList("NONE RobotSave RobotToLoad isBuilderEnabled")]
	public string ppSaveToLoad;
	#region components
	public List<SaveItem> 	itemList;
	#endregion
	string currentSaving;
	string savingText;
	string activityText;
	string currentCountry;
	
	private Vector3 ponyPosition;
	private Quaternion ponyRotation;
	
	public override void Init () {
		// The list is created before Load because instantiating prefabs runs their OnEnable, which
		// adds to it.
		itemList = new List<SaveItem>();
		currentSaving = PlayerPrefs.GetString(ppSaveToLoad, null);
		Load (currentSaving);
	}
	
	
	public GameObject GetPrefab(string objName){
			
		// Every loaded prefab spawns at the same point, (0, 0, -13), with no rotation.
		ponyPosition = new Vector3 (0f, 0f, -13f);
		ponyRotation = Quaternion.identity;
			
		// Returns null when nothing named objName exists under Resources/Prefab, and that stops
		// Load.
		GameObject templateToLoad = Resources.Load ("Prefab/" + objName, typeof(GameObject)) as GameObject;
		// Instantiate the gameobject
		if(templateToLoad == null) return null;
		return Instantiate(templateToLoad, ponyPosition, ponyRotation) as GameObject;

	}
	
	void Start () {
		activityText = PlayerPrefs.GetString ("activity");
		savingText = PlayerPrefs.GetString ("saving");
	}
	
	public void Save() {
		// The progress dialog shows the texts read in Start, and SavingSimulation hides it after a
		// fixed 1.5 s.
		Prime31.EtceteraAndroid.showProgressDialog(activityText, savingText);

		// Entries follow registration order, and Load processes them in the same order.
		JSONObject json = new JSONObject (JSONObject.Type.ARRAY);
		
		for(int i = 0; i < itemList.Count; i++){
			json.Add (itemList[i].ToJSON ());
		}
		
		Debug.Log (json);
		PlayerPrefs.SetString (currentSaving, json.ToString ());
		StartCoroutine(SavingSimulation());
	}
	
	IEnumerator SavingSimulation () {
		yield return new WaitForSeconds(1.5f);
		Prime31.EtceteraAndroid.hideProgressDialog();
	}
	
	public void Load () {
		Load (PlayerPrefs.GetString (ppSaveToLoad, null));
	}
	
	public void Load (string saveName) {
		
		// saveName is the key that holds the JSON, and a missing or empty value leaves the scene
		// as it is.
		string saveToLoad = PlayerPrefs.GetString (saveName);
		
		if (string.IsNullOrEmpty (saveToLoad)) {
			Debug.Log ("the save is empty, load the default layout!");	
			return;
		}
		
		JSONObject newLevel = new JSONObject (saveToLoad, false);
		Debug.Log (newLevel);
		
		string prefabName = string.Empty;
		string itemName = string.Empty;
		
		// The first entry that can't be resolved stops the loop, so later entries stay unloaded.
		for(int i = 0; i < newLevel.list.Count; i++){
			bool isPrefab = false;
			// Entries without "isPrefab" are treated as objects already in the scene.
			newLevel.list[i].GetField (ref isPrefab, "isPrefab", null);
			
			//is Build in scene level
			if(!isPrefab){
				newLevel.list[i].GetField (ref itemName, "name", null);
				GameObject item = GameObject.Find (itemName);
				if(item != null) { 
					// The found object is assumed to carry a SaveItem component.
					SaveItem saveItem = item.GetComponent<SaveItem>();
					saveItem.FromJSON (newLevel.list[i]);
				}
				else{
					Debug.LogError ("Loading Error! no object named " + itemName + " in scene found!");
					break;	
				}
			}

			//is prefab
			else{
				newLevel.list[i].GetField (ref prefabName, "prefab", null);
				GameObject item = GetPrefab (prefabName);
				if(item != null) { 
					SaveItem saveItem = item.GetComponent<SaveItem>();
					saveItem.FromJSON (newLevel.list[i]);
				}
				else{
					Debug.LogError ("Loading Error! no prefab found!");
					break;	
				}
			}
		}
	}//end def Load
}//end class SaveSceneManager
