/*
 * Fireball projectile that keeps BulletBall's start-up, and whose explosion spawns explodePrefab
 * at its position with no rotation.
 */
using UnityEngine;

public class FireBallBehaviour : BulletBall {

	public FireballExplode explodePrefab;
	
	#region implemented abstract members of BulletBall

	public override void Start()
	{
		base.Start();
	}

	public override void Explode()
	{
		Instantiate(explodePrefab, transform.position, Quaternion.identity);
	}

	#endregion


}
