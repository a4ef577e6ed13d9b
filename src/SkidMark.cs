/*
 * Holds a skid mark's renderer, type, lifetime and fade timers; isOver and isFadeOut report when
 * each timer reaches zero.
 */
using UnityEngine;

public class SkidMark:MonoBehaviour {
	public MeshRenderer		visual;
	
	[HideInInspector]
	public float			lifeTime = 5.0f;
	[HideInInspector]
	public float			fadeTime = 1.0f;
	[HideInInspector]
	public bool				startFadeOut = false;
	
	public eSkidMarkType	type;
	
	public bool isOver() {
		return lifeTime <= 0;
	}
	
	public bool isFadeOut() {
		return fadeTime <= 0;
	}
}
