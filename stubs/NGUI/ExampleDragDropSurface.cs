// Stand-in for NGUI's example ExampleDragDropSurface (UI library add-on): marks an object as a
// surface that dragged items may be dropped on; rotatePlacedObject aligns them with its normal.
using UnityEngine;

public class ExampleDragDropSurface : MonoBehaviour
{
    public bool rotatePlacedObject = false;
}
