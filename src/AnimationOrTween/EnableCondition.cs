/*
 * Defines two int-backed options, either doing nothing or enabling then playing.
 */
using UnityEngine;

namespace AnimationOrTween
{
    public enum EnableCondition : int
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }
}
