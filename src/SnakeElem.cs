using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One piece of the snake (head, body or tail). GameMode moves it from origiPos to moveTarget
/// each step and turns it from rotPrevY to rotNextY; actVisual is the child that shows it and may
/// be handed to another piece (the tail visual always sits on the last piece).
/// </summary>
public class SnakeElem : MonoBehaviour
{
	[HideInInspector]
	public Vector3 moveTarget;
	[HideInInspector]
	public Vector3 origiPos;
	[HideInInspector]
	public float rotPrevY;
	[HideInInspector]
	public float rotNextY;

	// set on heads of snakes without a tail piece
	public bool noTail = false;
	// straight, left turn and right turn marks (eSkidMarkType order)
	public List<SkidMark> skidmark = new List<SkidMark>();
	[HideInInspector]
	public int snakeElemIdx;

	public GameObject actVisual;
	public List<Material> sMaterials = new List<Material>();
	public GameObject deathAnimPos;

	[HideInInspector]
	public bool ghost = false;

	private const float eGhostAlpha = 0.5f;
	private const float eStartAnimTime = 0.3f;

	private Vector3 visualScale = Vector3.one;
	private Coroutine startAnim;

	void Awake()
	{
		if (actVisual != null) {
			visualScale = actVisual.transform.localScale;
		}
	}

	/// <summary>
	/// Puts all of the piece's materials on its visual.
	/// </summary>
	public void setVisual()
	{
		if (actVisual == null || sMaterials == null || sMaterials.Count == 0) {
			return;
		}
		Material[] mats = sMaterials.ToArray();
		foreach (Renderer r in actVisual.GetComponentsInChildren<Renderer>(true)) {
			r.materials = mats;
		}
		applyGhostAlpha();
	}

	/// <summary>
	/// Puts one of the piece's materials on its visual, picked by idx (patterns repeat along the
	/// body).
	/// </summary>
	public void setVisual(int idx)
	{
		if (actVisual == null || sMaterials == null || sMaterials.Count == 0) {
			return;
		}
		Material mat = sMaterials[Mathf.Abs(idx) % sMaterials.Count];
		foreach (Renderer r in actVisual.GetComponentsInChildren<Renderer>(true)) {
			r.material = mat;
		}
		applyGhostAlpha();
	}

	public void setVisibility(bool visible)
	{
		if (actVisual != null) {
			actVisual.SetActive(visible);
		}
	}

	/// <summary>
	/// The visual pops up from nothing with a small overshoot.
	/// </summary>
	public void playStartAnim()
	{
		if (!gameObject.activeInHierarchy) {
			return;
		}
		if (startAnim != null) {
			StopCoroutine(startAnim);
		}
		startAnim = StartCoroutine(_startAnim());
	}

	private IEnumerator _startAnim()
	{
		float t = 0;
		while (t < eStartAnimTime) {
			if (actVisual != null) {
				actVisual.transform.localScale = Mathfx.Berp(Vector3.zero, visualScale, t / eStartAnimTime);
			}
			yield return null;
			t += Time.deltaTime;
		}
		if (actVisual != null) {
			actVisual.transform.localScale = visualScale;
		}
		startAnim = null;
	}

	/// <summary>
	/// Ghost pieces are drawn half transparent.
	/// </summary>
	public void updateGhostMode(bool on)
	{
		ghost = on;
		applyGhostAlpha();
	}

	private void applyGhostAlpha()
	{
		if (actVisual == null) {
			return;
		}
		float a = ghost ? eGhostAlpha : 1f;
		foreach (Renderer r in actVisual.GetComponentsInChildren<Renderer>(true)) {
			Material[] mats = r.materials;
			if (mats == null) {
				continue;
			}
			// copies, so the piece's own materials (shared with its prefab) keep their colour
			for (int i = 0; i < mats.Length; i++) {
				if (mats[i] != null && mats[i].color.a != a) {
					Color c = mats[i].color;
					mats[i] = new Material(mats[i]);
					mats[i].color = new Color(c.r, c.g, c.b, a);
				}
			}
			r.materials = mats;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (Gamelogic.GM() != null) {
			Gamelogic.GM().OnTriggerEnter(this, other);
		}
	}
}
