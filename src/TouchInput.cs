using UnityEngine;

/// <summary>
/// Casts a ray from cam for each touch, or for the mouse when there are no touches. It sends
/// OnPress, OnClick or OnRelease to the hit object when that object's layer is in the mask. All
/// touches share one lastSelected.
/// </summary>
public class TouchInput : MonoBehaviour 
{
    public Camera cam;
    public LayerMask layer;

    private GameObject lastSelected;

    void Start()
    {
        // This object stands for "nothing selected". OnTouchUp resets to it.
        lastSelected = gameObject;
    }

    void Update()
    {
        //if there are touches
        if (Input.touchCount > 0)
        {
            //foreach touch
            foreach (Touch touch in Input.touches)
            {
                //if beginning touch (finger get down)
                if (touch.phase == TouchPhase.Began)
                {
                    //do first thing function
                    OnTouchDown(touch.position);
                }
                //if ending touch (finger up)
                else if (touch.phase == TouchPhase.Ended)
                {
                    //do last thing function
                    OnTouchUp(touch.position);
                }
                //else -if there are just moving touchs
                else
                {
                    //for continuous clicks
                    OnTouch(touch.position);
                }
            }
        }
        //else - if there are no touch (=> Unity Editor Control)
        else if (Input.touchCount == 0)
        {
            //if mouse left button clic DOWN
            if (Input.GetMouseButtonDown(0))
            {
                // Mouse input is used only when there are no touches, so the editor can be tested
                // without a touchscreen.
                OnTouchDown(Input.mousePosition);
            }
            //if mouse left button clic UP
            else if (Input.GetMouseButtonUp(0))
            {
                OnTouchUp(Input.mousePosition);
            }
            //if mouse left button clic MAINTAINED
            else if (Input.GetMouseButton(0))
            {
                OnTouch(Input.mousePosition);
            }
        }
    }

    void OnTouchDown(Vector3 touch)
    {
        Ray ray = cam.ScreenPointToRay(touch);
        RaycastHit hit;

        // On regarde si le rayon en provenance de la caméra touche un objet
        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && layer.value == (layer.value | (1 << hit.transform.gameObject.layer)))
        {
            if (lastSelected != hit.transform.gameObject)
                lastSelected = hit.transform.gameObject;

            // Informe l'objet qu'un clic l'a touché
            lastSelected.SendMessage("OnPress", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTouchUp(Vector3 touch)
    {
        Ray ray = cam.ScreenPointToRay(touch);
        RaycastHit hit;

        // The release is sent only if the ray hits a masked object. Lifting elsewhere keeps
        // lastSelected.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && layer.value == (layer.value | (1 << hit.transform.gameObject.layer)))
        {
            // OnRelease goes to the object that was pressed, not necessarily the one under the
            // finger.
            lastSelected.SendMessage("OnRelease", SendMessageOptions.DontRequireReceiver);
            lastSelected = gameObject;
        }
    }

    void OnTouch(Vector3 touch)
    {
        
        Ray ray = cam.ScreenPointToRay(touch);
        RaycastHit hit;

        // On regarde si le rayon en provenance de la caméra touche un objet
        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && layer.value == (layer.value | (1 << hit.transform.gameObject.layer)))
        {
            // Suppression du feedback sur l'objet précédemment sélectionné pour ne pas avoir deux objets
            //mis en surbrillance.
            if (lastSelected != hit.transform.gameObject)
            {
                lastSelected.SendMessage("OnRelease", SendMessageOptions.DontRequireReceiver);
                lastSelected = hit.transform.gameObject;
            }
            else
            {
                // Si la sélection reste le même objet on ne touche à rien.
                lastSelected = hit.transform.gameObject;
            }

            // Informe l'objet qu'un clic l'a touché
            lastSelected.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        

    }

}
