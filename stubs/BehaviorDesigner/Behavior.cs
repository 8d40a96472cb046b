// Stand-in for Behavior Designer's runtime: Behavior/BehaviorTree components built from JSON tree data, external trees, shared variables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using LitJson;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	public class SharedVariable
	{
		public string Name { get; set; }
		protected object value;
		public object GetValue() => value;
		public virtual void SetValue(object v) { value = v; }
	}

	public class SharedFloat : SharedVariable
	{
		public SharedFloat() { value = 0f; }
		public float Value { get => Convert.ToSingle(value, CultureInfo.InvariantCulture); set => this.value = value; }
		public override void SetValue(object v) { value = Convert.ToSingle(v, CultureInfo.InvariantCulture); }
		public static implicit operator SharedFloat(float v) => new SharedFloat { Value = v };
	}

	// Tree data: {"variables": {name: value, ...}, "root": node}; see Behavior.node for the node shape.
	public class ExternalBehavior : ScriptableObject
	{
		public JsonData tree;
	}

	public class ExternalBehaviorTree : ExternalBehavior { }

	public abstract class Behavior : MonoBehaviour
	{
		public JsonData tree;
		[NonSerialized] Task root;
		[NonSerialized] List<Task> tasks;
		[NonSerialized] Dictionary<string, SharedVariable> variables;
		[NonSerialized] bool done;

		void Awake() { ensureBuilt(); }

		// One tick a frame from the first Update; the tree stops when the root ends.
		void Update()
		{
			if (root == null || done)
				return;
			done = root.Run() != TaskStatus.Running;
		}

		public SharedVariable GetVariable(string name)
		{
			ensureBuilt();
			SharedVariable v;
			return variables.TryGetValue(name, out v) ? v : null;
		}

		public Task FindTaskWithName(string name)
		{
			ensureBuilt();
			return tasks.Find(t => t.FriendlyName == name);
		}

		void ensureBuilt()
		{
			if (tasks != null)
				return;
			tasks = new List<Task>();
			variables = new Dictionary<string, SharedVariable>();
			if (tree != null)
				root = build(tree);
		}

		internal Task build(JsonData data)
		{
			if (data.ContainsKey("variables"))
				foreach (string k in data["variables"].Keys)
					if (!variables.ContainsKey(k)) {
						JsonData v = data["variables"][k];
						SharedVariable sv = v.IsString || v.IsBoolean ? new SharedVariable() : new SharedFloat();
						sv.Name = k;
						sv.SetValue(plain(v));
						variables[k] = sv;
					}
			return node(data["root"]);
		}

		// Node: {"type": task class (built-ins by short name), "name": FriendlyName, "abort": AbortType,
		// "fields": {field: value | {"shared": variable}}, "children": [node, ...]}
		Task node(JsonData n)
		{
			string typeName = (string)n["type"];
			Type type = Prefab.findType(typeName);
			Task task = (Task)Activator.CreateInstance(type);
			task.Owner = this;
			task.FriendlyName = n.ContainsKey("name") ? (string)n["name"] : typeName;
			if (n.ContainsKey("abort"))
				((Composite)task).abortType = (AbortType)Enum.Parse(typeof(AbortType), (string)n["abort"]);
			if (n.ContainsKey("fields"))
				foreach (string k in n["fields"].Keys) {
					FieldInfo f = type.GetField(k, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
					f.SetValue(task, convert(n["fields"][k], f.FieldType));
				}
			if (n.ContainsKey("children"))
				for (int i = 0; i < n["children"].Count; i++)
					((ParentTask)task).children.Add(node(n["children"][i]));
			tasks.Add(task);
			task.OnAwake();
			return task;
		}

		// a SharedVariable field takes {"shared": variable} or a plain value; others as in prefabs
		object convert(JsonData j, Type t)
		{
			if (typeof(SharedVariable).IsAssignableFrom(t)) {
				if (j.IsObject)
					return GetVariable((string)j["shared"]);
				SharedVariable v = (SharedVariable)Activator.CreateInstance(t);
				v.SetValue(plain(j));
				return v;
			}
			return Prefab.convert(j, t, gameObject);
		}

		static object plain(JsonData j) => j.IsString ? (string)j : j.IsBoolean ? (bool)j : j.IsInt ? (int)j : j.IsLong ? (long)j : (object)(double)j;
	}

	public class BehaviorTree : Behavior { }
}
