/*
 * Moves its object to the pointer position while it is being dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BlendModes
{
	public class DemoBall : MonoBehaviour, IDragHandler
	{
		public void OnDrag (PointerEventData eventData)
		{
			transform.position = eventData.position;
		}		
	}
}
