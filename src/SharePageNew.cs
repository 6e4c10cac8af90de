/*
 * Holds share-page references and state fields and has no behavior.
 */
using UnityEngine;

public class SharePageNew : MonoBehaviour {

    public UITexture myImage;
    string url;
    public bool canUseTweetSheet;
    public UIPlayTween sharePage;
    private bool isRunning;
    GameObject gui;
}
