/*
 * Gives a clickable object a press effect: a mouse press snaps its local scale to 0.7 on every
 * axis, and a coroutine restores the scale saved in Start 0.1 seconds later. canClick ignores
 * further presses until that restore runs.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class ButtonClickAnim : MonoBehaviour {

	public float resizeTime = 0.2f;

	private Transform thisTransform;
	private Vector3 originalScale;
	private IEnumerator resetSize;
	private bool canClick = true;
	
	void Start () {
		thisTransform = transform;
		originalScale = thisTransform.localScale;
	}

	void OnMouseDown()
	{
		if (canClick){
			canClick = false;
			thisTransform.DOScale(0.7f, 0.01f).SetEase(Ease.Linear);
			resetSize = ResetSize();
			StartCoroutine(resetSize);
		}
	}
	
	IEnumerator ResetSize()
	{
		yield return new WaitForSeconds(0.1f);
		thisTransform.DOScale(originalScale, 0.01f).SetEase(Ease.Linear);
		canClick = true;
	}
}
