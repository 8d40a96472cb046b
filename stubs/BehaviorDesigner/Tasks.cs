// Stand-in for Behavior Designer's built-in tasks: Sequence, Selector, Repeater, Wait, BehaviorTreeReference.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public class Sequence : Composite
	{
		internal override TaskStatus Continue => TaskStatus.Success;
	}

	public class Selector : Composite
	{
		internal override TaskStatus Continue => TaskStatus.Failure;
	}

	// Runs its child again (from the next tick) until count runs are done, forever, or, with
	// endOnFailure, until the child fails; ends with the child's last status.
	public class Repeater : Decorator
	{
		public int count = 1;
		public bool repeatForever;
		public bool endOnFailure;
		int runs;

		public override void OnStart() { runs = 0; }

		internal override TaskStatus Tick()
		{
			TaskStatus s = children[0].Run();
			if (s == TaskStatus.Running)
				return s;
			runs++;
			return (endOnFailure && s == TaskStatus.Failure) || (!repeatForever && runs >= count) ? s : TaskStatus.Running;
		}
	}

	public class Wait : Action
	{
		public SharedFloat waitTime = 1;
		float startTime;

		public override void OnStart() { startTime = Time.time; }

		public override TaskStatus OnUpdate() => Time.time - startTime >= waitTime.Value ? TaskStatus.Success : TaskStatus.Running;
	}

	// Runs the tree of its first external behavior in its place (built once per assigned tree).
	public class BehaviorTreeReference : Action
	{
		public ExternalBehavior[] externalBehaviors = new ExternalBehavior[1];
		[System.NonSerialized] Task sub;
		[System.NonSerialized] ExternalBehavior builtFrom;

		public override void OnStart()
		{
			ExternalBehavior eb = externalBehaviors.Length > 0 ? externalBehaviors[0] : null;
			if (!ReferenceEquals(eb, builtFrom)) {
				builtFrom = eb;
				sub = eb == null ? null : Owner.build(eb.tree);
			}
		}

		internal override TaskStatus Tick() => sub == null ? TaskStatus.Failure : sub.Run();

		internal override void Abort()
		{
			if (running && sub != null)
				sub.Abort();
			base.Abort();
		}
	}
}
