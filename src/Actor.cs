using UnityEngine;
using System.Collections.Generic;

namespace EvmeTo
{
	/// <summary>
	/// Advances its queued actions by the frame's time and drops those that finish.
	/// </summary>
	public class Actor : MonoBehaviour
	{
		private List<Action> actions = new List<Action>();

		public void addAction(Action action)
		{
			this.actions.Add(action);
		}

		public void ClearActions()
		{
			this.actions.Clear();
		}

		void Update()
		{
			// A finishing action may clear the list or destroy the object, so a copy is walked.
			foreach (Action action in this.actions.ToArray())
			{
				if (action.act(this.transform, Time.deltaTime))
					this.actions.Remove(action);
			}
		}
	}

	public abstract class Action
	{
		/// <summary>
		/// Advances the action on target by delta seconds; true once it has finished.
		/// </summary>
		public abstract bool act(Transform target, float delta);
	}

	/// <summary>
	/// Moves from where the object stood at the first step to (x, y); z is kept.
	/// </summary>
	public class ActionMoveTo : Action
	{
		private float x, y, duration, time;
		private Interpolation interpolation;
		private Vector3? start;

		public ActionMoveTo(float x, float y, float duration, Interpolation interpolation)
		{
			this.x = x;
			this.y = y;
			this.duration = duration;
			this.interpolation = interpolation;
		}

		public override bool act(Transform target, float delta)
		{
			Vector3 from = this.start ??= target.position;
			this.time = System.Math.Min(this.time + delta, this.duration);
			float a = this.interpolation.apply(this.time / this.duration);
			target.position = new Vector3(from.x + (this.x - from.x) * a, from.y + (this.y - from.y) * a, from.z);
			return this.time == this.duration;
		}
	}

	/// <summary>
	/// Runs its actions one after another.
	/// </summary>
	public class ActionSequence : Action
	{
		private Action[] actions;
		private int index;

		public ActionSequence(params Action[] actions)
		{
			this.actions = actions;
		}

		public override bool act(Transform target, float delta)
		{
			if (this.actions[this.index].act(target, delta))
				this.index++;
			return this.index == this.actions.Length;
		}
	}

	public delegate void Runnable();

	public class ActionRunnable : Action
	{
		private Runnable runnable;

		public ActionRunnable(Runnable runnable)
		{
			this.runnable = runnable;
		}

		public override bool act(Transform target, float delta)
		{
			this.runnable();
			return true;
		}
	}
}
