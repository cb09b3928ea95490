/*
 * Ice projectile that keeps BulletBall's start-up; its explosion does nothing.
 */
using UnityEngine;

public class IceBallBullet : BulletBall {

	#region implemented abstract members of BulletBall

	public override void Start()
	{
		base.Start();
	}

	public override void Explode()
	{
	}

	#endregion
	
	
}
