/*
 * Holds one powerup's type, name, remaining lifetime and flags; isOver is true once lifetime is 0
 * or less, and reset restores a lifetime and clears the active flag.
 */
using UnityEngine;

public class PowerupData {
	public ePowerup		type;
	public float 		lifeTime;
	public bool			oneShot;
	public bool			permanent;
	private bool		isActive;
	public string		name = string.Empty;
	
	public PowerupData(ePowerup t, float lf, string n, bool o=false) {
		type			= t;
		lifeTime		= lf;
		name			= n;
		oneShot			= o;
	}
	
	public PowerupData(ePowerup t, float lf) {
		type			= t;
		lifeTime		= lf;
		oneShot			= false;
	}
	
	public bool IsActive {
		get { return isActive; }
		set { isActive = value; }
	}
	
	public bool isOver() {
		return lifeTime <= 0;
	}
	
	public void reset(float lf) {
		lifeTime = lf;
		isActive = false;
	}
}
