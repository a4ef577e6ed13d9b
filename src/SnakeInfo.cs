/*
 * Serializable record of one snake's name, type, category, road theme, sound clip and coin price.
 */
using System;
using UnityEngine;

[Serializable]
public struct SnakeInfo {
	public string 					name;
	public eSnakeType 				sType;
	public eSnakeCategory			sCategory;
	public eRoadTheme				sTheme;
	public SoundManager.eSoundClip2D sound;
	public int						cPrice;

	public SnakeInfo(string n, eSnakeType st, eSnakeCategory sc, eRoadTheme rt, SoundManager.eSoundClip2D sfx, int cp) {
		name		= n;
		sType		= st;
		sCategory	= sc;
		sTheme		= rt;
		sound		= sfx;
		cPrice		= cp;
	}
}
