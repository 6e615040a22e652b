/*
 * While a waitForOptionInput callback is set, hovers the option under the mouse each frame. On a
 * left-button release over an option, it calls the callback once with that option's value.
 */
using UnityEngine;

public class BubbleOptionManager : MonoBehaviour {

	public System.Action<bool> waitForOptionInput;
	public Camera uiCamera;
	public LayerMask mask;

	private OptionHoverEffect _option;

	void Start () {
	}

	public OptionHoverEffect Option{
		get{
			return _option;
		}
		set{
			// Assigning a new option moves the Hover flag from the old one to the new one, and
			// assigning the same option again does nothing.
			if(_option != value)
			{
				if(_option != null)
				{
					_option.Hover = false;
				}
				if(value != null)value.Hover = true;
				_option = value;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(waitForOptionInput != null)
		{
			var mousePos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
			var hit = Physics2D.Raycast(mousePos,Vector2.zero,1,mask.value);

			if(hit.collider == null)
			{
				Option = null;
			}else{
				Option = hit.collider.GetComponent<OptionHoverEffect>();
			}

			if(Option != null && Input.GetMouseButtonUp(0)){
				// The callback is cleared before it runs, so it fires only once and may safely set
				// a new callback for the next choice.
				var action = waitForOptionInput;
					waitForOptionInput = null;
					action(Option.optionValue);
					Option = null;
			}
		}
	}
}
