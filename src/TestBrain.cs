/*
 * Character brain driven by public fields instead of player input; attack only takes effect when
 * the body is not already attacking.
 */
using UnityEngine;
using CallaRio;

public class TestBrain : CharacterBrain
{
	public bool defend;
	public bool attack;
	public Vector3 moveInput = Vector3.zero;

	public override void StartBrain(CharacterBehaviour behave, Parameters param)
	{
		base.StartBrain(behave, param);
	}

	protected override void InitInput()
	{
		input = null;
	}

	protected override void GetInput()
	{

		move = moveInput;
		StickToWorldSpace(this.transform, Camera.main.transform, ref move);


		if (!body.State.isAttacking) wishToAttack = attack;
		wishToDefend = defend;
	}
}
