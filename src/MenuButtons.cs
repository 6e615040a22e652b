/*
 * Holds the four buttons of one menu layout, for MainUILogic to rebind.
 */
using UnityEngine;
using UnityEngine.UI;
public class MenuButtons : MonoBehaviour {
	public Button Start;
	public Button Continue;
	public Button Option;
	public Button Quit;
}
