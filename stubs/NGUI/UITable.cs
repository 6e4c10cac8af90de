// Stand-in for NGUI's UITable (UI library): lays its active children out in a table (columns per
// row, 0 = one row), each cell as large as its widget plus padding; repositionNow asks for a new
// layout, made in the next LateUpdate.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public int columns = 0;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow = false;

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        List<Transform> items = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf) items.Add(t);
        }
        int cols = columns > 0 ? columns : Mathf.Max(items.Count, 1);
        int rows = (items.Count + cols - 1) / cols;
        float[] colW = new float[cols];
        float[] rowH = new float[Mathf.Max(rows, 1)];
        for (int i = 0; i < items.Count; ++i)
        {
            UIWidget w = items[i].GetComponentInChildren<UIWidget>();
            float width = (w != null ? w.width : 0f) + padding.x * 2f;
            float height = (w != null ? w.height : 0f) + padding.y * 2f;
            colW[i % cols] = Mathf.Max(colW[i % cols], width);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], height);
        }
        for (int i = 0; i < items.Count; ++i)
        {
            float x = padding.x, y = -padding.y;
            for (int c = 0; c < i % cols; ++c) x += colW[c];
            for (int r = 0; r < i / cols; ++r) y -= rowH[r];
            items[i].localPosition = new Vector3(x, y, items[i].localPosition.z);
        }
    }
}
