/*
 * Empty MonoBehaviour base that the item gesture components derive from.
 */
using UnityEngine;

public class MovementItem : MonoBehaviour {

}
