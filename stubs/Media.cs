// Stands in for Unity's animation, audio, particle and rendering parts (Animation and AnimationState,
// AudioSource, AudioListener, ParticleSystem, Renderer, Material): they hold their values and keep
// time (an animation or a sound plays for its clip's length of game time); nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {

	public class AnimationState {

		public readonly string name;
		public readonly float length;

		public AnimationState(string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>
	/// Named clips with a length; one plays at a time. A name the Animation does not hold plays nothing.
	/// </summary>
	public class Animation : Behaviour {

		List<AnimationState> clips = new List<AnimationState>();
		string playing;
		float end_time;

		// For the host, which builds the scene: a clip of that many seconds (a looping clip:
		// float.PositiveInfinity). The first clip added is the one Play() plays.
		public void AddClip(string name, float length) {
			clips.Add(new AnimationState(name, length));
		}

		public AnimationState this[string name] {
			get {
				for (int i = 0; i < clips.Count; i++) {
					if (clips[i].name == name) {
						return clips[i];
					}
				}
				return null;
			}
		}

		public bool isPlaying {
			get { return playing != null && Time.time < end_time; }
		}

		public bool IsPlaying(string name) {
			return isPlaying && playing == name;
		}

		public void Play() {
			if (clips.Count > 0) {
				CrossFade(clips[0].name);
			}
		}

		public void CrossFade(string name) {
			AnimationState state = this[name];
			if (state != null) {
				playing = name;
				end_time = Time.time + state.length;
			}
		}

		public void Stop() {
			playing = null;
		}
	}

	public enum AudioRolloffMode {
		Linear
	}

	/// <summary>
	/// Play plays the clip for its length, or until Stop when it loops. No clip: nothing plays.
	/// </summary>
	public class AudioSource : Behaviour {

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public AudioRolloffMode rolloffMode;
		public float minDistance = 1f;
		bool playing;
		float end_time;

		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.time < end_time); }
		}

		public void Play() {
			playing = true;
			end_time = Time.time + (clip != null ? clip.length : 0f);
		}

		public void Stop() {
			playing = false;
		}
	}

	public static class AudioListener {

		public static float volume = 1f;
	}

	public class ParticleSystem : Component {

		public void Play() { }

		public void Stop() { }
	}

	public class Renderer : Component {

		public Material material;
	}

	public class Material : Object {

		public Texture mainTexture;
	}
}
