/*
 * Shows a floating money popup when a player eats a fish. The static instance, set in Awake,
 * spawns a copy of a template Text at the catch point, grows it, then shrinks it and flies it to
 * the player before destroying it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EffectManager : MonoBehaviour {
	public Text pfTextEatFish;
	public static EffectManager instance;

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// The Vector2 position is widened to a Vector3 with z = 0 when passed to the coroutine.
	/// </summary>
	public void PlayerEatFish(Player player, int _money, Vector2 posStart){
		StartCoroutine(IEEffectEatFish(player, _money, posStart));
	}
	IEnumerator IEEffectEatFish(Player player ,int _money, Vector3 posStart){
		Text textEffect = Instantiate (pfTextEatFish) as Text;
		textEffect.text = Utility.ConvertMoneyFormat(_money);
		textEffect.gameObject.SetActive (true);
		textEffect.transform.position = posStart;
		textEffect.transform.SetParent(transform);
		// Starts at zero scale and waits one frame before growing; the shrink-and-move begins 1 s
		// in, before the 2 s grow ends, and the object is destroyed 0.5 s later.
		textEffect.transform.localScale = new Vector3 (0, 0, 0);
		yield return new WaitForEndOfFrame ();
		iTween.ScaleTo (textEffect.gameObject, new Vector3 (2, 2, 2), 2);
		yield return new WaitForSeconds (1f);
		iTween.ScaleTo (textEffect.gameObject, new Vector3 (0, 0, 0), .5f);
		iTween.MoveTo (textEffect.gameObject, player.transform.position, .5f);
		yield return new WaitForSeconds (.5f);
		Destroy(textEffect.gameObject);
	}


}
