/*
 * Holds one Ray talk setup that RayItemInteractionManager plays for an item.
 */
using UnityEngine;

public class RayItemInteraction : MonoBehaviour {

	public GenericRayTalkLogic.GenericRayStruct raytalk;
}
