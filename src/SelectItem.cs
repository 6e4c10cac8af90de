/*
 * Keeps one item selected at a time through the static selectedItem, switching on taps and double
 * taps. Every instance hears every tap. The tapped item selects itself, and a selected item
 * deselects when another SelectItem is tapped. Tapping an object with no SelectItem deselects and
 * clears the shared field. A double tap on the item also asks the GUI controller to tween forward
 * for it, while Deselect tweens the controller back for the item's object type.
 */
using UnityEngine;

public class SelectItem : MovementItem {

    public E_ObjectType objectType;
    public Color selectionColor = Color.red;
    public bool colorOnSelection = false;
    public bool isSelected = false;

    /// <summary>
    /// Shared by all instances and subclasses; PinchItem and TwistItem read it to decide which
    /// object reacts.
    /// </summary>
    public static SelectItem selectedItem;

    #region Unity Method

    /// <summary>
    /// When enabled we register on the event.
    /// </summary>
    protected virtual void OnEnable()
    {
        EasyTouch.On_SimpleTap += SelectGesture;
        EasyTouch.On_DoubleTap += DoubleTapGesture;
    }

	/// <summary>
	/// Raises the disable event.
	/// </summary>
    protected virtual void OnDisable(){
		UnsubscribeEvent();	
	}


    /// <summary>
	/// Raises the destroy event.
	/// </summary>
    protected virtual void OnDestroy(){
		UnsubscribeEvent();
	}
    #endregion

    #region Event Subscribe
    /// <summary>
    /// Unsubscribe the event
    /// </summary>
    void UnsubscribeEvent(){
        EasyTouch.On_DoubleTap -= DoubleTapGesture;
        EasyTouch.On_SimpleTap -= SelectGesture;
	}
    #endregion





    #region Function

    // Use this for initialization
    protected virtual void Start () {
	}
		
    private void SelectGesture(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
            Select();
        }
        // we try the pick an ui, or object which not have any selectItem
        else if (gesture.IsOverUIElement() == false && gesture.pickedObject != null)
        {
            SelectItem selectItem =  gesture.pickedObject.GetComponent<SelectItem>();
            if(selectItem != null)
            {
                if (isSelected == true)
                {
                    Deselect();
                }
            }
            else
            {
                // we deselect the current object only
                Deselect();
                selectedItem = null;
            }
        }
    }

    protected virtual void DoubleTapGesture(Gesture gesture)
    {
        if (gesture.pickedObject != null)
        {
            Debug.Log(gesture.pickedObject);
        }
        if (gesture.pickedObject == gameObject)
        {
            Select();
            IZSingleton<GUIControllerCustomize>.Instance.TweenForward(this);
        }
        // we try the pick an ui, or object which not have any selectItem
        else if (gesture.IsOverUIElement() == false && gesture.pickedObject != null)
        {
            SelectItem selectItem = gesture.pickedObject.GetComponent<SelectItem>();
            if (selectItem != null)
            {
                if (isSelected == true)
                {
                    Deselect();
                }
            }
            else
            {
                // we deselect the current object only
                Deselect();
                selectedItem = null;
            }
        }
    }

    private void DeselectGesture(Gesture gesture)
    {
        if (gesture.IsOverUIElement() == false && gesture.pickedObject != gameObject && isSelected == true)
        {
            Deselect();
            selectedItem = null;            
        }
    }


    public void Select()
    {
        if(isSelected == false)
        {
            if (colorOnSelection == true)
            {
                gameObject.GetComponent<Renderer>().material.color = selectionColor;
            }
            isSelected = true;
            // Switching from another item deselects it, which also tweens the controller back for
            // that item's object type.
            if (selectedItem != null)
            {
                selectedItem.Deselect();
            }
            selectedItem = this;
            Debug.Log("SelectItem " + name);
        }
        
    }

    /// <summary>
    /// Leaves selectedItem and the material color unchanged; callers that need the shared field
    /// cleared set it to null after calling this.
    /// </summary>
    public void Deselect()
    {
        IZSingleton<GUIControllerCustomize>.Instance.TweenReverse(objectType);
        isSelected = false;        
    }

    public virtual void TextureChoosen(Texture texture)
    {
        gameObject.GetComponent<Renderer>().material.mainTexture = texture;
    }

    /// <summary>
    /// Both this and ChangeObject forward to the SaveItem on this object or its nearest parent that
    /// has one.
    /// </summary>
    public virtual void ColorChoosen(Color color, E_ObjectType componentType)
    {
        GetComponentInParent<SaveItem>().ChangeColor(color, componentType);             
    }

    public void ChangeObject(int objectIndex, E_ObjectType componentType)
    {
        GetComponentInParent<SaveItem>().ChangeObject(objectIndex, componentType);
    }

    #endregion
}
