/*
 * Holds RayRandomTalkNode entries set in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class RayRandomTalkPool : MonoBehaviour {

	public List<GenericRayBehaviorLogic.RayRandomTalkNode> RayTalkPools;
}
