using System;
using UnityEngine;

namespace EazyTools.SoundManager
{
    /// <summary>
    /// A middle clip and its weight; SampleBaseControls rewrites the weights in place in its array.
    /// </summary>
    [Serializable]
    public struct ProbabilityBaseAudioClip
    {
        public float probability;
        /// <summary>
        /// Weight the clip takes when it is picked right after a different one.
        /// </summary>
        public float probabilityReplay;
        public AudioClip clip;
    }
}
