using UnityEngine;
using System.Collections;

public static class AnimationExtensions {
	/// <summary>
	/// Plays a clip whatever Time.timeScale is, stepping its time by real time until it ends.
	/// </summary>
	public static IEnumerator Play(Animation animation, string clipName) {
		animation.Play(clipName);
		AnimationState state = animation[clipName];
		float last = Time.realtimeSinceStartup;
		while (state.time < state.length) {
			yield return null;
			state.time += (Time.realtimeSinceStartup - last) * state.speed;
			last = Time.realtimeSinceStartup;
		}
	}
}
