/*
 * Serializable pairing of an AudioClip with an Audio object.
 */
using System;
using UnityEngine;

namespace EazyTools.SoundManager
{
    [Serializable]
    public struct AudioControls
    {
        public AudioClip audioclip;
        public Audio audio;
    }
}
