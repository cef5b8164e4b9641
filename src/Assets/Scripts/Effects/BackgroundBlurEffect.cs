/*
 * Moves BlurAmount in a coroutine, linearly from its current value to 1 (StartBlur) or to 0
 * (EndBlur) over the given seconds. The first change comes one frame later, and the target is set
 * at the end, at once when time is zero or less.
 */
using MimeDex.Extensions;
using System.Collections;
using UnityEngine;

namespace Game.Effects.PostProcessing
{
    public class BackgroundBlurEffect : Singleton<BackgroundBlurEffect>
    {
        public float BlurAmount;

        public IEnumerator StartBlur(float time)
        {
            return BlurTo(1, time);
        }

        public IEnumerator EndBlur(float time)
        {
            return BlurTo(0, time);
        }

        private IEnumerator BlurTo(float target, float time)
        {
            var start = BlurAmount;
            for (float elapsed = 0; elapsed < time; )
            {
                yield return null;
                elapsed += Time.deltaTime;
                BlurAmount = Mathf.Lerp(start, target, elapsed / time);
            }
            BlurAmount = target;
        }
    }
}
