// Stand-in for the Loom main-thread dispatcher: actions queued from any thread run in its Update after their delay (game time).
using System;
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour
{
	static Loom current;
	static readonly int mainThread = Environment.CurrentManagedThreadId;
	static readonly List<KeyValuePair<Action, float>> queued = new List<KeyValuePair<Action, float>>();
	static readonly List<KeyValuePair<Action, float>> delayed = new List<KeyValuePair<Action, float>>();

	static Loom()
	{
		Engine.onReset.Add(() => {
			lock (queued)
				queued.Clear();
			delayed.Clear();
			current = null;
		});
	}

	public static Loom Current {
		get {
			if (current == null)
				current = new GameObject("Loom").AddComponent<Loom>();
			return current;
		}
	}

	public static void QueueOnMainThread(Action action)
	{
		QueueOnMainThread(action, 0f);
	}

	public static void QueueOnMainThread(Action action, float delaySeconds)
	{
		lock (queued)
			queued.Add(new KeyValuePair<Action, float>(action, delaySeconds));
		if (Environment.CurrentManagedThreadId == mainThread && current == null)
			_ = Current;
	}

	// Queued actions get their due time (now + delay) here, on the main thread; due ones run.
	void Update()
	{
		lock (queued) {
			foreach (KeyValuePair<Action, float> q in queued)
				delayed.Add(new KeyValuePair<Action, float>(q.Key, Time.time + q.Value));
			queued.Clear();
		}
		List<KeyValuePair<Action, float>> due = delayed.FindAll(d => d.Value <= Time.time);
		delayed.RemoveAll(d => d.Value <= Time.time);
		foreach (KeyValuePair<Action, float> d in due)
			d.Key();
	}
}
