/*
 * Trail point that, after the base update, drifts by RandomVec scaled by frame time.
 */
using UnityEngine;

namespace MeltaRa.Effects.Trails
{
    public class SmokeTrailPoint : PCTrailPoint
    {
        public Vector3 RandomVec;
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            this.Position += RandomVec * deltaTime;
        }
    }
}
