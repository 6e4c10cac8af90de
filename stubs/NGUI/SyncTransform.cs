// Stand-in for the SyncTransform add-on (keeps a networked object's transform in step across the
// players' phones): in this one-process game the characters' moves already reach every peer by
// their RFCs, so the component has nothing more to send.
using UnityEngine;

public class SyncTransform : MonoBehaviour
{
}
