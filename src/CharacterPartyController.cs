/*
 * Holds a public CharacterParty reference on a GameObject and has no behavior.
 */
using UnityEngine;

public class CharacterPartyController : MonoBehaviour {

	public CharacterParty characterParty;
}
