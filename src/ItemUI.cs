/*
 * Drag-and-drop icons for placing items. ItemUI adds nothing to its base class. A DragAndDropItem
 * released over an ExampleDragDropSurface spawns prefab at the hit point and passes the icon's
 * texture and texturePath to the new object's Item component. The icon is then destroyed.
 */
using UnityEngine;

public class ItemUI : UIDragDropItem
{
}

public class DragAndDropItem : UIDragDropItem 
{
	public GameObject prefab;

	public float width = 1.0f;
	public float height = 1.0f;
	public string texturePath = string.Empty;

	protected override void OnDragDropRelease(GameObject surface)
	{
		
		// If the object was dragged into a drag & drop container
		if (surface != null)
		{
			ExampleDragDropSurface container = surface.GetComponent<ExampleDragDropSurface>();
			
			if (container != null)
			{
				GameObject go = Instantiate(prefab) as GameObject;
				Transform t = go.transform;
				t.position = UICamera.lastWorldPosition;
				t.rotation = container.transform.rotation;
				
				if (container.rotatePlacedObject)
				{
					t.rotation = Quaternion.LookRotation(UICamera.lastHit.normal) * Quaternion.Euler(90, 0, 0);
				}

				Item item = go.GetComponent<Item>();

				if(item != null)
				{
					item.SetItem( GetComponentInChildren<UITexture>().mainTexture as Texture2D, texturePath );
				}
				
				// Destroy this icon as it is no longer needed
				NGUITools.Destroy(gameObject);
				return;
			}
		}
		
		// Any other drop, including one over no surface at all, falls back to the base release
		// handling.
		base.OnDragDropRelease(surface);
	}
}
