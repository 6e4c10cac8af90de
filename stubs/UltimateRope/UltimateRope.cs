// Stands in for Ultimate Rope's UltimateRope (rope physics, drawn by the renderer): counts and logs its rebuilds.
using UnityEngine;

public class UltimateRope : MonoBehaviour
{
    // How many times the rope has been rebuilt (the host can read it).
    public int regenerateCount;

    public void Regenerate(bool bResetNonNewLinkPositions)
    {
        regenerateCount++;
        Debug.Log("UltimateRope " + name + " regenerated (" + regenerateCount + ")");
    }
}
