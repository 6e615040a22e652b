/*
 * Empty component, marked to run in edit mode, with no members.
 */
using UnityEngine;
using EasyEditor;

[ExecuteInEditMode]
public class TimeLineLinear : MonoBehaviour
{

}
