/*
 * Handles the player touching a road pickup and times out pickups that have a limited life. Eggs
 * grant a powerup chosen by object type. Other non-coin items feed the snake at slotOnArena and
 * bump stats and achievements. Coins add score and hand over to their Animator, leaving
 * destruction to coinPickedUp. Every destruction first clears this object's cell in patternParent.
 */
using UnityEngine;

public class Fruit : RoadObject {

	[HideInInspector]
	public int slotOnArena;

	/// <summary>
	/// -1 means no expiry; any other value counts down in seconds during play.
	/// </summary>
	public float lifeTime = -1;

	void OnTriggerEnter(Collider other) {
		int layer = other.gameObject.layer;

		// Contacts from any layer other than the player are ignored.
		if (layer != (int)eLayerMask.LM_Player) {
			return;
		}
		RoadObject obj = this.gameObject.GetComponent<RoadObject> ();

		if(obj.isEgg()){
			switch(obj.objectType) {
			case  eRoadObjectType.EggInvincible:
				Gamelogic.GM().activatePowerup(ePowerup.Invulnerablity);
				break;
			case eRoadObjectType.EggTimer:
				Gamelogic.GM().activatePowerup(ePowerup.SlowMotion);
				break;
			case eRoadObjectType.EggLife:
				Gamelogic.GM().activatePowerup(ePowerup.ExtraLife);
				break;
			}
			Gamelogic.GM().addScore(obj.objectType,true);
			Gamelogic.GM().incPickups();
			User.Instance.addStat((int)Constants.eUserStats.PowerupTaken,1);
		} else if (obj.objectType != eRoadObjectType.Coin){
			Gamelogic.GM().playParticleEffect(Constants.eParticelType.FruitEat,this.transform,objectType);
			Gamelogic.GM().feedTheSnake(slotOnArena);
			Gamelogic.GM().incPickups();
			Gamelogic.GM().addScore(obj.objectType,true);
			User.Instance.addStat((int)Constants.eUserStats.FruitEaten,1);
			GameServicesManager.Instance.increaseAchievement("ACHIEVEMENT_ID_1",1);
			GameServicesManager.Instance.increaseAchievement("ACHIEVEMENT_ID_2",1);
			GameServicesManager.Instance.increaseAchievement("ACHIEVEMENT_ID_3",1);
		} else{
			Gamelogic.GM().coinPickedUp();
			Gamelogic.GM().addScore(obj.objectType,true);


			Animator anim = this.GetComponentInChildren<Animator>();
			if(anim != null) {
				anim.enabled = true;
				BasicAnimator bsAnim = this.GetComponentInChildren<BasicAnimator>();
				if(bsAnim != null) {
					bsAnim.enabled = false;
				}

				BoxCollider coll = this.GetComponent<BoxCollider>();
				if(coll != null) {
					coll.enabled = false;
				}
			}
			return;
		}
		destroyObject();
	}

	void Update() {
		// The countdown pauses whenever the game is not in play.
		if (Gamelogic.GM ().isIngame () == false) {
			return;
		}

		if (lifeTime == -1)
			return;

		lifeTime -= Time.deltaTime;

		if (lifeTime <= 0) {
			// When the time runs out, the cell is cleared and an apple eat effect plays, whatever
			// this object's type. destroyObject then clears the same cell again.
			patternParent.updateCell(this.transform.localPosition,0);
			Gamelogic.GM().playParticleEffect(Constants.eParticelType.FruitEat,this.transform,eRoadObjectType.Fruit_Apple);
			destroyObject();
			return;
		}

	}

	public void coinPickedUp(){
		destroyObject();
	}

	public override void destroyObject(bool immediately=false){
		patternParent.updateCell (this.transform.localPosition, 0);
		base.destroyObject (immediately);
	}
}
