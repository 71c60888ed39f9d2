// Engine stand-in: built-in components (renderers, camera, animator, audio, particles, collider, text mesh) that keep what is set and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material sharedMaterial { get; } = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera; a blank one is made when the scene has none.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.AllObjects())
				{
					if (go.tag == "MainCamera" && go.Live)
					{
						foreach (Component c in go.components)
						{
							if (c is Camera && !c.destroyed && ((Camera)c).enabled)
							{
								return (Camera)c;
							}
						}
					}
				}
				GameObject made = Engine.Placeholder("Main Camera", null);
				made.tag = "MainCamera";
				return made.AddComponent<Camera>();
			}
		}
	}

	/// <summary>Animator: a state's clip (from Clips) fires its events on the frame clock, sent to the object.</summary>
	public class Animator : Behaviour
	{
		/// <summary>What plays which clip (scene data fills this): a trigger or state name, "Param=value" for SetInteger, "" for the entry state played on enable.</summary>
		public Dictionary<string, AnimationClip> Clips = new Dictionary<string, AnimationClip>();
		private RuntimeAnimatorController controller;
		public int layerCount { get { return 1; } }

		// A new controller starts at its entry state.
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				controller = value;
				if (enabledState)
				{
					Enter(string.Empty);
				}
			}
		}

		// Enabling (or activating) the Animator starts its entry state again: the clip under "".
		internal override void EnabledChanged(bool on)
		{
			if (on)
			{
				Enter(string.Empty);
			}
			else
			{
				Engine.CancelClipEvents(this);
			}
		}

		public void SetTrigger(string name) { Enter(name); }
		public void SetInteger(string name, int value) { Enter(name + "=" + value); }
		public void Play(string stateName) { Enter(stateName); }
		public void CrossFade(string stateName, float transitionDuration) { Enter(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Enter(stateName); }

		private void Enter(string name)
		{
			AnimationClip clip;
			if (!Clips.TryGetValue(name, out clip) || clip == null || !enabledState)
			{
				return;
			}
			Engine.CancelClipEvents(this);
			foreach (AnimationEvent e in clip.events)
			{
				Engine.AddClipEvent(this, e, e.time);
			}
		}
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float panLevel = 1f;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode;
		private bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		internal override void EnabledChanged(bool on)
		{
			playing = on && playOnAwake && clip != null;
		}
	}

	public class ParticleEmitter : Component
	{
		public void ClearParticles() { }
	}

	public class BoxCollider : Component
	{
		private bool mEnabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		internal override bool IsEnabled { get { return mEnabled; } }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}
}
