/*
 * Selectable item that hides its renderer when loaded in the scene named by galleryVisitScene;
 * only the Renderer is turned off.
 */
using UnityEngine;

public class SelectItemWallCollider : SelectItem {
    [ScenesListAttribute]
    public string galleryVisitScene;

    void Awake()
    {
        if (Application.loadedLevelName == galleryVisitScene)
        {
            GetComponent<Renderer>().enabled = false;
        }
    }
}
