/*
 * On each enable, sets every direct child to zero scale, then pops them back to full size one at a
 * time with an overshooting ease. ZoomInOut is a separate static pop for a single object.
 */
using UnityEngine;
using System.Collections;

public class EffectScale : MonoBehaviour {

	public float speedScale = 0.5f;
	public float timeDelayBoforeStart = 1f;
	public float speedDelayEveryItem = 0.05f;


	void OnEnable(){
		SetScaleZero ();
		StartCoroutine (ScaleItem());
	}
	void SetScaleZero(){
		for (int i = 0; i < gameObject.transform.childCount; i++) {
			// Every child needs a RectTransform, or GetComponent yields null here.
			gameObject.transform.GetChild (i).gameObject.GetComponent<RectTransform> ().localScale = Vector3.zero;
		}
	}
	IEnumerator ScaleItem(){
		for(int i= 0; i< gameObject.transform.childCount; i++){
			// All tweens share the same start delay but are queued one stagger apart; with the
			// defaults, child k starts growing at 1 + 0.05k seconds.
			iTween.ScaleTo(gameObject.transform.GetChild(i).gameObject, iTween.Hash("delay",timeDelayBoforeStart, "scale", new Vector3(1,1,1), "time", speedScale,"easetype", iTween.EaseType.easeOutBack));
			yield return new WaitForSeconds (speedDelayEveryItem);
		}
	}
	public static void  ZoomInOut(GameObject obj)
	{
		iTween.ScaleFrom(obj, iTween.Hash("time", 1, "easetype", iTween.EaseType.easeOutBack));
	}
}
