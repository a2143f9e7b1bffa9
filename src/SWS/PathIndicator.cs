using UnityEngine;
using System.Collections;

namespace SWS{
/// <summary>
/// Add a particle system to your tank object to show which way it is heading.
/// This script allows you to add modifier to the rotation, so the tank can show in the indicator it turn left.
/// </summary>
public class PathIndicator : MonoBehaviour {

	public float modRotation;//value to modify rotation
	
	private ParticleSystem pSys;
	
	void Start () {
		pSys = GetComponentInChildren<ParticleSystem>();
	
		StartCoroutine("EmitParticles");	
	}
	
	IEnumerator EmitParticles() 
	{
		yield return new WaitForEndOfFrame();
	
		while (true) {
			// startRotation expects radians. For example, a heading of 90 with modRotation 0 gives
			// about 1.571.
			float rot = (transform.eulerAngles.y + modRotation) * Mathf.Deg2Rad;
			pSys.startRotation = rot;
	
			pSys.Emit(1);
	
			// One particle every 0.2 s, or five per second, for as long as the object stays
			// active.
			yield return new WaitForSeconds(0.2f);
		}
	}
}
}//namespace
