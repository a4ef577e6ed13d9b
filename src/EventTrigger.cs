/*
 * Runs a one-shot trigger action that turns the game mode's direct movement on or off.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour
{
	public Constants.eEventTrigger eventParam;


	public void onEnter()
	{
		// The first BoxCollider among the children is disabled so the trigger cannot fire again;
		// turning direct control off also saves tutorial progress.
		BoxCollider box = GetComponentInChildren<BoxCollider>();
		if (box)
		{
			box.enabled = false;
		}
		switch (this.eventParam) {
		case Constants.eEventTrigger.DirectControlOn:
			Gamelogic.GM().directMovementOn();
			break;
		case Constants.eEventTrigger.DirectControlOff:
			Gamelogic.GM().directMovementOff();
			User.Instance.completeTutorial(9);
			User.Instance.saveData();
			break;
		}

	}
}
