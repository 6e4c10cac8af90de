/*
 * Runs the customization screen for a saved robot. Start reads the builder flag. With the builder
 * off, every SaveItem and its MovementItems are frozen. With it on, the single SaveItem is placed
 * on pivot and only the option children matching its rootName are shown. TweenForward and
 * TweenReverse open and close the option panels for the selected part, and the button handlers
 * apply choices to selectedObject or toggle wings and horn.
 */
using UnityEngine;

public class GUIControllerCustomize : IZSingleton<GUIControllerCustomize> {

	[ScenesList]
	public string mainMenuLevel;

	[StringList ("NONE RobotSave RobotToLoad isBuilderEnabled")]
	public string ppSaveToLoad;

	public UILabel savingName;

	public UITweener eyesContainer;
	public UITweener maneContainer;
	public UITweener tailContainer;
	public UITweener markContainer;
    public UITweener paintContainer;

	public Transform pivot;

	public GameObject cam2D;
	public GameObject cam3D;

	private SelectItem selectedObject;

	[StringList ("NONE RobotSave RobotToLoad isBuilderEnabled")]
	public string ppIsBuilderEnabled;
	public bool isBuilderEnabled;

	public string currentPath;
	public string basePath;

	public string currentRobot;

	bool wingsPresent;
    bool hornPresent;

	public GameObject wingsImage;
	public GameObject noWingsImage;
    public GameObject hornImage;
    public GameObject noHornImage;


	void Start()
	{


        if (savingName != null)
        {
            // Slot RobotSave4 is shown as 04, matching the labels on the slot buttons.
            savingName.text = PlayerPrefs.GetString(ppSaveToLoad).Replace("RobotSave", "0");
        }

		// A missing key reads as 0, so the builder stays off unless a menu stored 1.
		isBuilderEnabled = PlayerPrefs.GetInt(ppIsBuilderEnabled)==1;

		if(!isBuilderEnabled)
		{
			//if builder is off disable the SaveItems and their movements
			SaveItem[] items = FindObjectsOfType<SaveItem>();
			for(int i = 0 ; i < items.Length ; i++)
			{
				items[i].enabled = false;

				MovementItem[] movements = items[i].GetComponents<MovementItem>();
				for(int m = 0 ; m < movements.Length ; m ++)
				{
					movements[m].enabled = false;
				}
			}

			
		}
		else
		{
			SaveItem item = FindObjectOfType<SaveItem>();
			// rootName chooses the option sets shown below: in each container, a child stays
			// active only if its name equals this exactly.
			currentRobot = item.rootName;
			item.gameObject.GetComponent<Collider>().enabled = false;
			item.transform.parent = pivot;
			item.transform.localRotation = Quaternion.identity;
			item.transform.localPosition = Vector3.up*-0.27f;


			//eyes
			for(int i = 0; i < eyesContainer.transform.childCount; i++)
			{
				// If no child name matches, every option in this container is hidden.
				Transform child = eyesContainer.transform.GetChild(i);

				if(child.name.Equals(currentRobot))
				{
					child.gameObject.SetActive(true);
				}
				else
				{
					child.gameObject.SetActive(false);
				}
			}
			
			//mane
			for(int i = 0; i < maneContainer.transform.childCount; i++)
			{
				Transform child = maneContainer.transform.GetChild(i);
				if(child.name.Equals(currentRobot))
				{
					child.gameObject.SetActive(true);
				}
				else
				{
					child.gameObject.SetActive(false);
				}
			}

			//tail
			for(int i = 0; i < tailContainer.transform.childCount; i++)
			{
				Transform child = tailContainer.transform.GetChild(i);
				if(child.name.Equals(currentRobot))
				{
					child.gameObject.SetActive(true);
				}
				else
				{
					child.gameObject.SetActive(false);
				}
			}

			//mark
			for(int i = 0; i < markContainer.transform.childCount; i++)
			{
				Transform child = markContainer.transform.GetChild(i);
				
				if(child.name.Equals(currentRobot))
				{
					child.gameObject.SetActive(true);
				}
				else
				{
					child.gameObject.SetActive(false);
				}
			}
		}
	}

	public void TweenForward( SelectItem selectedObj )
	{
		// ChangeComponent and SelectedColor act on this part, so they need a TweenForward first;
		// TweenReverse clears it.
		selectedObject = selectedObj;

		switch( selectedObj.objectType )
		{
		case E_ObjectType.BODY:
			if(isBuilderEnabled)paintContainer.PlayForward();
			// currentPath is set for every part even when the builder is off and no panel moves.
			// Body, mane, tail, horn and wings also open the paint panel.
			currentPath = basePath + "body/";
			break;
		case E_ObjectType.EYES:
			if(isBuilderEnabled)eyesContainer.PlayForward();
			currentPath = basePath + "eyes/";
			break;
		case E_ObjectType.MANE:
			if(isBuilderEnabled)
			{
				maneContainer.PlayForward();
                paintContainer.PlayForward();
			}
			currentPath = basePath + "mane/";
			break;
		case E_ObjectType.TAIL:
			if(isBuilderEnabled)
			{
				tailContainer.PlayForward();
                paintContainer.PlayForward();
			}
			currentPath = basePath + "tail/";
			break;
		case E_ObjectType.MARK:
			if(isBuilderEnabled) markContainer.PlayForward();
			currentPath = basePath + "mark/";
			break;
		case E_ObjectType.HORN:
			if(isBuilderEnabled) paintContainer.PlayForward();
			currentPath = basePath + "horn/";
			break;
		case E_ObjectType.WINGS:
			if(isBuilderEnabled) paintContainer.PlayForward();
			currentPath = basePath + "wings/";
			break;
		}
	}
	
	public void TweenReverse( E_ObjectType objType )
	{
		switch( objType )
		{
		case E_ObjectType.BODY:
			// Passing Forward makes Play close only panels that were last opened, so a panel that
			// is already closed is left alone.
			if(isBuilderEnabled)Play(paintContainer, AnimationOrTween.Direction.Forward);
			break;
		case E_ObjectType.EYES:
			if(isBuilderEnabled)Play(eyesContainer, AnimationOrTween.Direction.Forward);
			break;
		case E_ObjectType.MANE:
			if(isBuilderEnabled)
			{
				Play(maneContainer, AnimationOrTween.Direction.Forward);
                Play(paintContainer, AnimationOrTween.Direction.Forward);
			}
			break;
		case E_ObjectType.TAIL:
			if(isBuilderEnabled)
			{
				Play(tailContainer, AnimationOrTween.Direction.Forward);
                Play(paintContainer, AnimationOrTween.Direction.Forward);
			}
			break;
		case E_ObjectType.MARK:
			if(isBuilderEnabled) Play(markContainer, AnimationOrTween.Direction.Forward);
			break;
		case E_ObjectType.HORN:
			if(isBuilderEnabled) Play(paintContainer, AnimationOrTween.Direction.Forward);
			break;
		case E_ObjectType.WINGS:
			if(isBuilderEnabled) Play(paintContainer, AnimationOrTween.Direction.Forward);
			break;
		}

		selectedObject = null;
	}


	void Play( UITweener tween, AnimationOrTween.Direction lastDirection )
	{
		// Reverses the tween only when its last direction equals lastDirection. A panel last
		// played forward is sent back when Forward is passed, and one already reversed stays where
		// it is.
		if(tween.direction == lastDirection)
		{
			if(lastDirection == AnimationOrTween.Direction.Forward)
			{
				tween.PlayReverse();
			}
			else
			{
				tween.PlayForward();
			}
		}
	}
	
	public void WingsButtonClick()
	{
		// SetWingsButton then updates the icons and, when the wings are now off, closes the paint
		// panel.
		wingsPresent = !wingsPresent;
		SetWingsButton(wingsPresent);
		
		// With no SaveItem in the scene, only the button state changes.
		SaveItem item = FindObjectOfType(typeof(SaveItem)) as SaveItem;
		if(item != null)
		{
            item.EnableSwitchObject(E_ObjectType.WINGS, wingsPresent);
		}
	}

    public void HornButtonClick()
    {
        hornPresent = !hornPresent;
        SetHornButton(hornPresent);

        SaveItem item = FindObjectOfType(typeof(SaveItem)) as SaveItem;
        if (item != null)
        {
            item.EnableSwitchObject(E_ObjectType.HORN, hornPresent);
        }

    }
	
	public void SetWingsButton(bool areThereWings)
	{
		wingsPresent = areThereWings;
		// If either icon is unassigned, only the flag is stored and no panel is closed.
		if(wingsImage != null && noWingsImage != null)
		{
			if(wingsPresent)
			{
				// The icons run opposite to the state: while wings are present, noWingsImage is
				// shown.
				wingsImage.SetActive(false);
				noWingsImage.SetActive(true);
			}
			else
			{
				wingsImage.SetActive(true);
				noWingsImage.SetActive(false);

                // Removing the wings also clears selectedObject, and with the builder on it closes
                // the paint panel if that panel is open.
                TweenReverse(E_ObjectType.WINGS);
			}
		}
	}

    public void SetHornButton(bool isThereHorn)
    {
        hornPresent = isThereHorn;
        if (hornImage != null && noHornImage != null)
        {
            if (hornPresent)
            {
                hornImage.SetActive(false);
                noHornImage.SetActive(true);
            }
            else
            {
                hornImage.SetActive(true);
                noHornImage.SetActive(false);

                TweenReverse(E_ObjectType.HORN);
            }
        }
    }

	public void ChangeComponent()
	{
		int i = 0;
		// Button names are option indexes. A name that is not a number leaves i at 0, so option 0
		// is chosen.
		int.TryParse(UIButton.current.name, out i);
		selectedObject.ChangeObject( i, selectedObject.objectType );
	}

    public void SelectedColor()
    {
        // The swatch color comes from the pressed button's defaultColor and is applied to the
        // selected part's type.
        Color c = UIButton.current.GetComponent<UIButton>().defaultColor;
        selectedObject.ColorChoosen(c, selectedObject.objectType);
    }
	
    public void BackToMain()
    {
        NGUIFader.FadeAndLoadLevel(mainMenuLevel, null);
    }

	public void SwitchCamera()
	{
		// The label names the camera that the next tap switches to, so while 3D is active it reads
		// 2D.
		if(cam2D.activeSelf)
		{
			UIButton.current.GetComponentInChildren<UILabel>().text = "2D";
			cam2D.SetActive(false);
			cam3D.SetActive(true);
		}
		else
		{
			UIButton.current.GetComponentInChildren<UILabel>().text = "3D";
			cam2D.SetActive(true);
			cam3D.SetActive(false);
		}

	}
}
