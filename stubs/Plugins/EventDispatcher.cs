// Stand-in for Union Assets' event dispatcher (UnionAssets.FLE, CEvent) that the Facebook and billing plugins dispatch through.
using System.Collections.Generic;

/// <summary>One dispatched event: its name and the data the dispatcher handed with it.</summary>
public class CEvent {
	public string name;
	public object data;
	public object dispatcher;

	public CEvent(string name, object data, object dispatcher) {
		this.name = name;
		this.data = data;
		this.dispatcher = dispatcher;
	}
}

namespace UnionAssets.FLE {
	public delegate void EventHandlerFunction();
	public delegate void DataEventHandlerFunction(CEvent e);

	/// <summary>
	/// Listeners by event name, called in the order they were added. A listener may take the
	/// CEvent or nothing. Listeners of destroyed objects (an earlier session's rig) are dropped.
	/// </summary>
	public class EventDispatcherBase {
		private readonly Dictionary<string, List<System.Delegate>> listeners = new Dictionary<string, List<System.Delegate>>();

		public void addEventListener(string eventName, EventHandlerFunction handler) {
			Add(eventName, handler);
		}

		public void addEventListener(string eventName, DataEventHandlerFunction handler) {
			Add(eventName, handler);
		}

		public void dispatch(string eventName, object data = null) {
			List<System.Delegate> list;
			if (!listeners.TryGetValue(eventName, out list)) return;
			CEvent e = new CEvent(eventName, data, this);
			// A listener of a destroyed object hears no more; the copy lets a listener add listeners.
			list.RemoveAll(d => d.Target is UnityEngine.Object && !(UnityEngine.Object)d.Target);
			foreach (System.Delegate d in list.ToArray()) {
				EventHandlerFunction plain = d as EventHandlerFunction;
				if (plain != null) plain();
				else ((DataEventHandlerFunction)d)(e);
			}
		}

		private void Add(string eventName, System.Delegate handler) {
			List<System.Delegate> list;
			if (!listeners.TryGetValue(eventName, out list)) {
				list = new List<System.Delegate>();
				listeners[eventName] = list;
			}
			list.Add(handler);
		}
	}
}
