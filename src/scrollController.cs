/*
 * Moves two scroll views by fixed offsets on button presses, then recenters each so it snaps onto
 * a child item.
 */
using UnityEngine;

public class scrollController : MonoBehaviour 
{
	public UIScrollView menu;
	public UIScrollView instructions;
	public Vector3 rightMovement;
	public Vector3 instructionsMovement;

	public void OnRight()
	{
		menu.MoveRelative(rightMovement);
		// Needs a centerOnChild component on the scroll view; without one this call throws.
		menu.centerOnChild.Recenter();
	}

	public void OnLeft()
	{
		// Left moves by the negated offset, so right then left returns to the start before
		// recentering.
		menu.MoveRelative(-rightMovement);
		menu.centerOnChild.Recenter();
	}

	public void OnRightInstructions()
	{
		instructions.MoveRelative(instructionsMovement);
		instructions.centerOnChild.Recenter();
	}
	
	public void OnLeftInstructions()
	{
		instructions.MoveRelative(-instructionsMovement);
		instructions.centerOnChild.Recenter();
	}
}
