// Stand-in for Behavior Designer's task base classes: Task, Action, Conditional, Composite (with conditional aborts), Decorator.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus { Inactive, Failure, Success, Running }

	public enum AbortType { None, Self, LowerPriority, Both }

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class TaskCategoryAttribute : System.Attribute
	{
		public string Category;
		public TaskCategoryAttribute(string category) { Category = category; }
	}

	public abstract class Task
	{
		public Behavior Owner { get; set; }
		public string FriendlyName { get; set; }
		protected GameObject gameObject => Owner.gameObject;
		protected Transform transform => Owner.transform;
		internal bool running;
		internal TaskStatus lastStatus = TaskStatus.Inactive;

		public T GetComponent<T>() where T : Component => Owner.GetComponent<T>();
		public Coroutine StartCoroutine(IEnumerator routine) => Owner.StartCoroutine(routine);

		public virtual void OnAwake() { }
		public virtual void OnStart() { }
		public virtual TaskStatus OnUpdate() => TaskStatus.Success;
		public virtual void OnEnd() { }

		// One tick: begins the task if needed, runs it, ends it when it is no longer running.
		internal TaskStatus Run()
		{
			if (!running) {
				running = true;
				OnStart();
			}
			TaskStatus s = Tick();
			if (s != TaskStatus.Running) {
				running = false;
				OnEnd();
			}
			return lastStatus = s;
		}

		internal virtual TaskStatus Tick() => OnUpdate();

		internal virtual void Abort()
		{
			if (running) {
				running = false;
				OnEnd();
			}
		}
	}

	public abstract class Action : Task { }

	public abstract class Conditional : Task { }

	public abstract class ParentTask : Task
	{
		public List<Task> children = new List<Task>();

		internal override void Abort()
		{
			foreach (Task c in children)
				c.Abort();
			base.Abort();
		}
	}

	public abstract class Decorator : ParentTask { }

	// Sequence and Selector: run children in order while they return the continuing status.
	public abstract class Composite : ParentTask
	{
		public AbortType abortType;
		internal int index;
		internal abstract TaskStatus Continue { get; }

		public override void OnStart() { index = 0; }

		internal override TaskStatus Tick()
		{
			Reevaluate();
			for (; index < children.Count; index++) {
				TaskStatus s = children[index].Run();
				if (s != Continue)
					return s;
			}
			return Continue;
		}

		// Self: this composite's conditionals before the running child; LowerPriority: the
		// conditionals of an earlier finished child composite. A changed result aborts the running
		// child and goes back to that child.
		void Reevaluate()
		{
			if (index >= children.Count || !children[index].running)
				return;
			for (int k = 0; k < index; k++) {
				Task c = children[k];
				Composite cc = c as Composite;
				bool changed = c is Conditional && (abortType == AbortType.Self || abortType == AbortType.Both) ? c.OnUpdate() != c.lastStatus
					: cc != null && (cc.abortType == AbortType.LowerPriority || cc.abortType == AbortType.Both) && cc.ConditionalsChanged();
				if (changed) {
					children[index].Abort();
					index = k;
					return;
				}
			}
		}

		bool ConditionalsChanged()
		{
			for (int j = 0; j <= index && j < children.Count; j++)
				if (children[j] is Conditional && children[j].OnUpdate() != children[j].lastStatus)
					return true;
			return false;
		}
	}
}
