/*
 * Alternates an Image between two sprites every speed seconds while the object is enabled,
 * restarting on spr1 at each enable; Unity stops the coroutine on disable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EffectTwoImage : MonoBehaviour {

	public float speed = 0.3f;
	public Sprite spr1, spr2;
	Image img;
	bool showFirst;
	void Awake(){
		img = gameObject.GetComponent<Image> ();
	}
	void OnEnable () {
		showFirst = true;
		StartCoroutine (ChangeTwoImage());
	}
	IEnumerator ChangeTwoImage(){
		while (true) {
			if (showFirst) {
				img.sprite = spr1;
			} else {
				img.sprite = spr2;				
			}
			// Toggles after assigning, so spr1 is shown first.
			showFirst =!showFirst;
			yield return new WaitForSeconds (speed);
		}
	}
}
