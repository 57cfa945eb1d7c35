/*
 * Chooses the clip for each phase of a sound: an optional start clip, then weighted middle clips,
 * then an optional end clip. Middle picks damp repeats the same way ProbabilityReplay does.
 * Callers begin with GetStartAudioClip, call GetCurrentStateAudioClip for each further clip, and
 * finish with GetStopAudioClip. Phase and last index live inside the struct, so calls must go
 * through the same stored variable rather than a copy, or the progress is lost.
 */
using System;
using EazyTools.SoundManager;
using UnityEngine;
using Random = System.Random;

namespace EazyTools.SoundManager
{
    [Serializable]
    public struct SampleBaseControls
    {
        enum SampleState
        {
            Start,
            Middle,
            End
        }

        private SampleState state;
        public AudioClip startAudioClip;
        public ProbabilityBaseAudioClip[] middleAudioClips;
        public AudioClip endAudioClip;

        public Audio audio;

        public AudioClip GetStartAudioClip()
        {
            //开始PLAY音效;
            state = SampleState.Start;
            return GetCurrentStateAudioClip();
        }

        private int previousIndex; 
        public AudioClip GetCurrentStateAudioClip()
        {
            // A missing start or end clip falls back to the middle pool, so GetStopAudioClip then
            // returns a middle clip and isEnd reports false.
            if (state == SampleState.Start && startAudioClip == null)
            {
                state = SampleState.Middle;
            }

            if (state == SampleState.End && endAudioClip == null)
            {
                state = SampleState.Middle;
            }

            switch (state)
            {
                case SampleState.Start:
                    state = SampleState.Middle;
                    // Reset to -1 so the first middle pick after a start is never treated as a
                    // repeat.
                    previousIndex = -1;
                    return startAudioClip;
                case SampleState.Middle:
                    float allRation = 0;
                    for (int i = 0; i < middleAudioClips.Length; i++)
                    {
                        allRation += middleAudioClips[i].probability;
                    }

                    // Needs at least one middle clip; with none the draw returns -1 and the
                    // indexing below throws.
                    int index = ProbabilityIndex(middleAudioClips);
                    if (index == previousIndex)
                    {
                        middleAudioClips[index].probability =
                            middleAudioClips[index].probability - middleAudioClips[index].probability / middleAudioClips.Length;
                    }
                    else
                    {
                        previousIndex = index;
                        middleAudioClips[index].probability = middleAudioClips[index].probabilityReplay;  
                    }

                    float indexRatio = middleAudioClips[index].probability;
                    for (int i = 0; i < middleAudioClips.Length; i++)
                    {
                        if(i == index) continue;
                        middleAudioClips[i].probability = (allRation - indexRatio) / (middleAudioClips.Length - 1);
                    }
                    return middleAudioClips[index].clip;
                case SampleState.End:
                    return endAudioClip;
            }

            return startAudioClip;
        }

        private int ProbabilityIndex(ProbabilityBaseAudioClip[] items)
        {
            float totleWeight = 0;
            foreach (ProbabilityBaseAudioClip element in items)
            {
                totleWeight += element.probability;
            }

            // Same cumulative walk as ProbabilityReplay: with weights 1,2,1 a draw of 2.5 passes
            // index 0 (2.5-1=1.5) and stops at index 1.
            float random = UnityEngine.Random.value * totleWeight;
            for (int i = 0; i < items.Length; ++i)
            {
                if (random < items[i].probability)
                {
                    return i;
                }

                random -= items[i].probability;
            }

            return items.Length - 1;
        }


        public AudioClip GetStopAudioClip()
        {
            state = SampleState.End;
            return GetCurrentStateAudioClip();
        }

        public bool isEnd()
        {
            return state == SampleState.End;
        }
    }
}
