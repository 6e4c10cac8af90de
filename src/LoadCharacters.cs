using UnityEngine;
using CallaRio;

/// <summary>
/// Builds the character selection screen: one model instance and one scroll item per character
/// prefab, with only the centred character's model active.
/// </summary>
public class LoadCharacters : MonoBehaviour
{
	public GameObject charactersViewPrefab;
	public UIWrapContent scroll;
	public DisplayCharacterSpecs displayCharSpecs;
	public Transform modelContainer;
	public Transform camPivot;
	public Vector3 mover;
	private Vector3 camPivotStartPosition;

	private UICenterOnChild centerOnChild;
	private Character[] characters;
	private DisplayCharacter currentScrollItem;
	private int currentIndex;



	void Awake()
	{
		// Runs in Awake so that characters is filled before Start and the scroll callbacks use it.
		LoadCharactersFromResources();
		camPivotStartPosition = camPivot.position;
		// Hides the Android progress dialog that was left showing while this scene loaded.
		Prime31.EtceteraAndroid.hideProgressDialog();
	}

	/// <summary>
	/// Assumes at least one prefab exists under Resources/Characters.
	/// </summary>
	void Start()
	{
		//At initialization, show the first character in the scene
		characters[0].gameObject.SetActive(true);
	}

	void OnEnable()
	{ 
		scroll.onInitializeItem += OnInitializeItem;
		// centerOnChild is cached here so that OnDisable can unsubscribe from the same component.
		centerOnChild = scroll.GetComponent<UICenterOnChild>();
		centerOnChild.onCenter += OnCenter;
	}

	void OnDisable()
	{
		scroll.onInitializeItem -= OnInitializeItem;
		centerOnChild.onCenter -= OnCenter;
	}

	//This is called when we return from the premium scene character selection
	//This is the same as At Start, but is called Always when StorekitManager sends an OnStoreClosed event, as you return from the InAppPurchase scene
	public void CheckIfPremiumBought()
	{
		Debug.Log("OnStoreClosed -> Update character selection view");
		// Update character selection view
		displayCharSpecs.SetCharacterSpec(characters[currentIndex].param);
		// Refreshes the centred scroll item so its lock state reflects a purchase made in the
		// store.
		currentScrollItem.SetCharacter(characters[currentIndex].param.characterName, characters[currentIndex].param.characterThumbPath, currentIndex, characters[currentIndex].param.PP_IAP_ID_Premium);
		// Nudging the scroll view by mover makes NGUI re-centre and re-run its callbacks.
		scroll.transform.parent.GetComponent<UIScrollView>().MoveRelative(mover);
	}

	void LoadCharactersFromResources()
	{
		Debug.Log("LoadCharacters LoadCharactersFromResources");
		// Scroll items are created in the same order as the loaded prefabs, so a wrap index equals
		// a character index.
		GameObject[] characterList = Resources.LoadAll<GameObject>("Characters");
		characters = new Character[characterList.Length];

		for (int i = 0; i < characterList.Length; i++)
		{
			GameObject character = (GameObject) Instantiate(characterList[i]);

			UIWidget widget = NGUITools.AddChild(scroll.gameObject, charactersViewPrefab).GetComponent<UIWidget>();

			characters[i] = character.GetComponent<Character>();
			//Parent and apply default values
			character.transform.parent = modelContainer;
			// The scale comes from each character's own scaleModelFactor (0.1 by default).
			character.transform.localScale = Vector3.one * characters[i].param.scaleModelFactor;
			character.transform.localRotation = Quaternion.identity;
			character.transform.localPosition = Vector3.zero;
			//Disable all characters
			character.SetActive(false);
		}
	}

	void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		DisplayCharacter displayCharacter = go.GetComponent<DisplayCharacter>();
		// Uses wrapIndex rather than realIndex, so characters may repeat if the wrap has more
		// items than there are characters.
		displayCharacter.SetCharacter(characters[wrapIndex].param.characterName,
		                              characters[wrapIndex].param.characterThumbPath, wrapIndex, characters[wrapIndex].param.PP_IAP_ID_Premium);
	}

	void OnCenter(GameObject go)
	{
		currentScrollItem = go.GetComponent<DisplayCharacter>();
		// The centred item's index selects the matching model, which works because items and
		// models are created in the same order.
		currentIndex = currentScrollItem.index;

		for (int i = 0; i < characters.Length; i++)
		{
			if (i == currentIndex)
			{
				characters[i].gameObject.SetActive(true);
				// Reposition the pivot under the center of mass
				if (characters[i].GetComponent<Rigidbody>())
				{
					// centerOfMass is in the rigidbody's local space, and it is added to the
					// pivot's starting position, not to its current one.
					camPivot.position = characters[i].GetComponent<Rigidbody>().centerOfMass + camPivotStartPosition;
				}
			}
			else
			{
				characters[i].gameObject.SetActive(false);
			}
		}

		//Set the visuals of the the character chosen in a UI text area
		displayCharSpecs.SetCharacterSpec(characters[currentIndex].param);
	}

	public void OnSelection()
	{
		//The character you're on when you press play is passed as parameters into the next level
		CallaRio.IZUtility.SetCharacterParameterIntoPP(characters[currentIndex].param);
	}

}
