/*
 * A floor switch: when the player enters its trigger, it swaps its visual from state[0] to
 * state[1], disables its box collider so it fires only once, and calls activatedBySwitcher on
 * every connected object. RoadPattern.createRoadObjects fills connectedObject by matching the IDs
 * of linkedObjects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Switcher:RoadObject {
	
	[HideInInspector]
	public List<RoadObjectElement> linkedObjects = new List<RoadObjectElement>();
	public GameObject[] state;
	public List<RoadObject> connectedObject;

	protected override void awaken () {
		connectedObject = new List<RoadObject>();
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.layer == (int)eLayerMask.LM_Player) {
			pushed();
			activateSwitcher();
		}
	}
	
	public void activateSwitcher() {
		for(int i=0; i<connectedObject.Count; ++i) {
			connectedObject[i].activatedBySwitcher();
		}
	}
	
	public void pushed() {
		BoxCollider boxCol = GetComponent<BoxCollider>();
		if(boxCol)
			boxCol.enabled = false;
		// state needs at least two entries.
		state[0].SetActive(false);
		state[1].SetActive(true);
		StartCoroutine(playOpenSFX());
	}
	
	private IEnumerator playOpenSFX() {
		bool foundGate = false;
		bool foundSpikeTrap = false;
		for(int i=0; i<connectedObject.Count; ++i) {
			if(foundGate && foundSpikeTrap)
				break;
			
			if(connectedObject[i].isGate())
				foundGate = true;
			else
				foundSpikeTrap = true;
		}
		
		yield return new WaitForSeconds(0.2f);
	}
}
