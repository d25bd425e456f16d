using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThrowObject : MonoBehaviour
{
	public Transform Target,Projectile;
	private Transform myTransform;
	public float firingAngle=45.0f,gravity=9.8f;

	// Use this for initialization
	void Awake(){
		myTransform = transform;
	}

	void Start () 
	{
		Target = DataStorage.throwObjectTarget.transform;
		Projectile = gameObject.transform;
		StartCoroutine (SimulateProjectile());
	}

	void Update (){
		if (Target == null) {
			Target = DataStorage.throwObjectTarget.transform;
		}
	}

	/// <summary>
	/// Waits 1.5 seconds, then moves the projectile along a ballistic arc toward the target, one
	/// step per frame.
	/// </summary>
	IEnumerator SimulateProjectile(){
		yield return new WaitForSeconds (1.5f);

		Projectile.position = myTransform.position + new Vector3 (0, 0.0f, 0);
		// Parenting to the target makes the projectile follow any movement of the target during
		// the flight.
		transform.parent = Target;

		//Calculate distance to target
		float target_Distance = Vector3.Distance (Projectile.position, Target.position);

		//Calculate the velocity
		float projectile_VelocitySquared = target_Distance / (Mathf.Sin (2 * firingAngle * Mathf.Deg2Rad) / gravity);

		//Extract the X Y components of the velocity
		float Vx = Mathf.Sqrt (projectile_VelocitySquared) * Mathf.Cos (firingAngle * Mathf.Deg2Rad);
		// projectile_VelocitySquared holds the squared launch speed, hence the square roots. At 45
		// degrees and gravity 9.8, a distance of 10 gives 98, a speed of about 9.9 and Vx = Vy ≈
		// 7.0, so the flight lasts about 1.43 s.
		float Vy = Mathf.Sqrt (projectile_VelocitySquared) * Mathf.Sin (firingAngle * Mathf.Deg2Rad);

		//Calculate the flight duration
		float flightDuration = target_Distance / Vx;

		//Rotate the Projectile to face the target
		Projectile.rotation = Quaternion.LookRotation (Target.position - Projectile.position);

		float elapse_time = 0;

		while (elapse_time < flightDuration) {
			// Translate uses the projectile's own space, so z is the forward direction set by
			// LookRotation and y is local up. Vertical speed drops by gravity for each second
			// elapsed.
			Projectile.Translate (0, (Vy - (gravity * elapse_time)) * Time.deltaTime,Vx * Time.deltaTime);
			elapse_time += Time.deltaTime;
		
			yield return null;
		}
	}
}
