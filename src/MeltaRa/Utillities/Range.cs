/*
 * Holds an inclusive float range; WithinRange is true only when Min ≤ value ≤ Max.
 */
using System;
using UnityEngine;

namespace MeltaRa.Utillities {

    [Serializable]
    public class Range {

        public float Min;
        public float Max;

        public Range() {}
        
        public bool WithinRange(float value) {
            return Min <= value && Max >= value;
        }

    }

} 
