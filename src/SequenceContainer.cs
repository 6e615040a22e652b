using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a list of sequencers set in the Inspector; the list is empty by default, never null.
/// </summary>
public class SequenceContainer : MonoBehaviour {
	public List<WellFired.USSequencer> container=new List<WellFired.USSequencer>();
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
