/*
 * Holds one sample of a motion trail: its position, facing, index, age and distance from the
 * trail's start.
 */
using UnityEngine;

namespace MeltaRa.Effects.Trails {
    public class PCTrailPoint {

        public Vector3 Forward;
        public Vector3 Position;
        public int PointNumber;

        private float _timeActive;
        private float _distance;
    
        public PCTrailPoint(  ) {}

        /// <summary>
        /// Age grows only by the deltas passed here; SetTimeActive overwrites it directly.
        /// </summary>
        public virtual void Update(float deltaTime) {
            _timeActive += deltaTime;
        }

        public float TimeActive( ) {
            return _timeActive;
        }

        public void SetTimeActive( float time ) {
            _timeActive = time;
        }

        public void SetDistanceFromStart( float distance ) {
            _distance = distance;
        }

        public float GetDistanceFromStart( ) {
            return _distance;
        }

    }


} 
