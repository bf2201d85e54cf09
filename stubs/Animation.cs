// Stands in for Unity's animation: Animator with its parameters, layer weights and a small state machine,
// AnimatorOverrideController, AnimationClip, StateMachineBehaviour, the legacy Animation and AnimationCurve.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of the things an animator state plays.
	/// </summary>
	public class Motion : Object
	{
	}

	/// <summary>
	/// A blank clip: a name and a length in seconds.
	/// </summary>
	public class AnimationClip : Motion
	{
		public float length { get; set; }
	}

	/// <summary>
	/// What the animator knows of the state it is in.
	/// </summary>
	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(float length)
		{
			this.length = length;
		}

		/// <summary>
		/// The length in seconds of the clip the state plays.
		/// </summary>
		public float length { get; }
	}

	/// <summary>
	/// A script run by an animator while one of its states plays.
	/// </summary>
	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	/// <summary>
	/// A controller: parameters with their default values and a set of states. Apart from the default state
	/// (no clip), each state is entered by its trigger, or by its bool becoming true (from the default state:
	/// being true); a trigger state lasts its clip's length, a bool state as long as its bool stays true; then
	/// the default state comes back. The host builds one with <see cref="AddState"/> and <see cref="AddParameter(string, float)"/>.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal class State
		{
			public string name;
			public AnimationClip clip;
			public string trigger;
			public string condition;
			public StateMachineBehaviour[] behaviours;
		}

		private readonly List<State> ownStates = new List<State>();
		private readonly Dictionary<string, float> ownFloats = new Dictionary<string, float>();
		private readonly Dictionary<string, bool> ownBools = new Dictionary<string, bool>();

		public RuntimeAnimatorController()
		{
		}

		public RuntimeAnimatorController(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Adds a state playing the clip, entered by the trigger or by the bool parameter becoming true, whose
		/// behaviours (copied for each animator) get OnStateEnter/OnStateUpdate/OnStateExit.
		/// </summary>
		public RuntimeAnimatorController AddState(string name, AnimationClip clip, string trigger = null, string @bool = null, params StateMachineBehaviour[] behaviours)
		{
			ownStates.Add(new State { name = name, clip = clip, trigger = trigger, condition = @bool, behaviours = behaviours ?? new StateMachineBehaviour[0] });
			if(@bool != null && !ownBools.ContainsKey(@bool))
				ownBools[@bool] = false;
			return this;
		}

		/// <summary>
		/// Declares a float parameter with its default value.
		/// </summary>
		public RuntimeAnimatorController AddParameter(string name, float value)
		{
			ownFloats[name] = value;
			return this;
		}

		/// <summary>
		/// Declares a bool parameter with its default value.
		/// </summary>
		public RuntimeAnimatorController AddParameter(string name, bool value)
		{
			ownBools[name] = value;
			return this;
		}

		/// <summary>
		/// The distinct clips of the states.
		/// </summary>
		public AnimationClip[] animationClips
		{
			get { return States.Select(s => s.clip).Where(c => c != null).Distinct().ToArray(); }
		}

		internal virtual List<State> States
		{
			get { return ownStates; }
		}

		internal virtual Dictionary<string, float> Floats
		{
			get { return ownFloats; }
		}

		internal virtual Dictionary<string, bool> Bools
		{
			get { return ownBools; }
		}

		/// <summary>
		/// The clip that plays in place of the state's clip.
		/// </summary>
		internal virtual AnimationClip Resolve(AnimationClip clip)
		{
			return clip;
		}
	}

	/// <summary>
	/// A controller that plays another one's states with some clips replaced (matched by the original clip).
	/// </summary>
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		private readonly Dictionary<AnimationClip, AnimationClip> overrides = new Dictionary<AnimationClip, AnimationClip>();

		public AnimatorOverrideController(RuntimeAnimatorController controller)
		{
			runtimeAnimatorController = controller;
		}

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public int overridesCount
		{
			get { return animationClips.Length; }
		}

		/// <summary>
		/// Fills the list with each original clip and its override (null when not overridden).
		/// </summary>
		public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
		{
			overrides.Clear();
			foreach(AnimationClip clip in animationClips)
			{
				AnimationClip replacement;
				this.overrides.TryGetValue(clip, out replacement);
				overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(clip, replacement));
			}
		}

		/// <summary>
		/// Replaces each original clip by its paired clip (a null pair clears the override).
		/// </summary>
		public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
		{
			foreach(KeyValuePair<AnimationClip, AnimationClip> pair in overrides)
			{
				if(pair.Key == null)
					continue;
				if(pair.Value == null)
					this.overrides.Remove(pair.Key);
				else
					this.overrides[pair.Key] = pair.Value;
			}
		}

		internal override List<State> States
		{
			get { return runtimeAnimatorController != null ? runtimeAnimatorController.States : new List<State>(); }
		}

		internal override Dictionary<string, float> Floats
		{
			get { return runtimeAnimatorController != null ? runtimeAnimatorController.Floats : new Dictionary<string, float>(); }
		}

		internal override Dictionary<string, bool> Bools
		{
			get { return runtimeAnimatorController != null ? runtimeAnimatorController.Bools : new Dictionary<string, bool>(); }
		}

		internal override AnimationClip Resolve(AnimationClip clip)
		{
			AnimationClip replacement;
			if(clip != null && overrides.TryGetValue(clip, out replacement))
				return replacement;
			return runtimeAnimatorController != null ? runtimeAnimatorController.Resolve(clip) : clip;
		}
	}

	/// <summary>
	/// Keeps bool, float and trigger parameters and layer weights, and runs its controller's states once a
	/// frame (scaled time).
	/// </summary>
	public class Animator : Behaviour
	{
		private RuntimeAnimatorController controller;
		private Dictionary<string, float> floats = new Dictionary<string, float>();
		private Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private HashSet<string> triggers = new HashSet<string>();
		private HashSet<string> boolsSeenTrue = new HashSet<string>();
		private Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		private Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();
		private RuntimeAnimatorController.State current;
		private float stateTime;

		/// <summary>
		/// Setting a controller adds its parameters' defaults (values already set are kept) and returns to
		/// the default state.
		/// </summary>
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				controller = value;
				current = null;
				if(value == null)
					return;
				foreach(KeyValuePair<string, float> pair in value.Floats)
					if(!floats.ContainsKey(pair.Key))
						floats[pair.Key] = pair.Value;
				foreach(KeyValuePair<string, bool> pair in value.Bools)
					if(!bools.ContainsKey(pair.Key))
						bools[pair.Key] = pair.Value;
			}
		}

		public bool GetBool(string name)
		{
			bool value;
			bools.TryGetValue(name, out value);
			return value;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			floats.TryGetValue(name, out value);
			return value;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			layerWeights[layerIndex] = weight;
		}

		internal override void OnCloned()
		{
			floats = new Dictionary<string, float>(floats);
			bools = new Dictionary<string, bool>(bools);
			triggers = new HashSet<string>(triggers);
			boolsSeenTrue = new HashSet<string>();
			layerWeights = new Dictionary<int, float>(layerWeights);
			behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();
			// A copy starts from its controller's parameter defaults, as in Unity.
			runtimeAnimatorController = controller;
		}

		internal override void EngineUpdate()
		{
			if(controller == null)
				return;
			RuntimeAnimatorController.State next = null;
			bool leave = false;
			foreach(RuntimeAnimatorController.State state in controller.States)
			{
				if(next == null && state.trigger != null && triggers.Remove(state.trigger))
					next = state;
				if(state.condition != null)
				{
					bool value = GetBool(state.condition);
					if(next == null && value && (current == null || !boolsSeenTrue.Contains(state.condition)))
						next = state;
					leave |= !value && current == state;
				}
			}
			boolsSeenTrue = new HashSet<string>(bools.Where(p => p.Value).Select(p => p.Key));
			if(next != null || leave)
			{
				Exit();
				if(next != null)
					Enter(next);
				return;
			}
			if(current == null)
				return;
			stateTime += Time.deltaTime;
			foreach(StateMachineBehaviour behaviour in BehavioursOf(current))
				behaviour.OnStateUpdate(this, Info(), 0);
			if(current != null && current.condition == null && stateTime >= Length(current))
				Exit();
		}

		private void Enter(RuntimeAnimatorController.State state)
		{
			current = state;
			stateTime = 0f;
			foreach(StateMachineBehaviour behaviour in BehavioursOf(state))
				behaviour.OnStateEnter(this, Info(), 0);
		}

		private void Exit()
		{
			RuntimeAnimatorController.State state = current;
			if(state == null)
				return;
			AnimatorStateInfo info = Info();
			current = null;
			foreach(StateMachineBehaviour behaviour in BehavioursOf(state))
				behaviour.OnStateExit(this, info, 0);
		}

		private float Length(RuntimeAnimatorController.State state)
		{
			AnimationClip clip = controller.Resolve(state.clip);
			return clip != null ? clip.length : 0f;
		}

		private AnimatorStateInfo Info()
		{
			return new AnimatorStateInfo(current != null ? Length(current) : 0f);
		}

		/// <summary>
		/// This animator's own copies of the state's behaviours, as Unity makes them per animator.
		/// </summary>
		private StateMachineBehaviour[] BehavioursOf(RuntimeAnimatorController.State state)
		{
			StateMachineBehaviour[] copies;
			if(!behaviours.TryGetValue(state, out copies))
			{
				copies = state.behaviours.Where(b => b != null).Select(Copy).ToArray();
				behaviours[state] = copies;
			}
			return copies;
		}

		private static StateMachineBehaviour Copy(StateMachineBehaviour original)
		{
			var copy = (StateMachineBehaviour)ScriptableObject.CreateInstance(original.GetType());
			for(Type type = original.GetType(); type != typeof(StateMachineBehaviour); type = type.BaseType)
				foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					field.SetValue(copy, field.GetValue(original));
			return copy;
		}
	}

	/// <summary>
	/// The legacy animation component: Play starts it (nothing is drawn).
	/// </summary>
	public class Animation : Behaviour
	{
		public bool Play()
		{
			return true;
		}
	}

	/// <summary>
	/// A key of an animation curve.
	/// </summary>
	public struct Keyframe
	{
		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}

		public float time { get; set; }

		public float value { get; set; }
	}

	/// <summary>
	/// A curve through keys, evaluated linearly between them and flat outside them.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys.OrderBy(k => k.time).ToArray();
		}

		public float Evaluate(float time)
		{
			if(keys.Length == 0)
				return 0f;
			if(time <= keys[0].time)
				return keys[0].value;
			for(int i = 1; i < keys.Length; i++)
				if(time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}
}
