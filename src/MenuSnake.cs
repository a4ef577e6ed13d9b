/*
 * Holds a menu snake's type, materials and particle objects, and switches every non-null particle
 * object on or off together.
 */
using UnityEngine;

public class MenuSnake:MonoBehaviour {
	public eSnakeType		type = eSnakeType.GreenSnake;
	public Material			unlockedMat;
	[HideInInspector]
	public Material			origiMat;
	public GameObject[]		particles;
	
	public void setParticles(bool enabled) {
		for(int i=0; i<particles.Length; ++i) {
			if(particles[i] != null)
				particles[i].gameObject.SetActive(enabled);
		}
	}
}
