// Stand-in for Stan's Assets' SA_Singleton<T>: one shared instance per plugin class, which is also its event dispatcher.
using UnionAssets.FLE;

public abstract class SA_Singleton<T> : EventDispatcherBase where T : SA_Singleton<T>, new() {
	private static T _instance;

	public static T instance {
		get {
			if (_instance == null) _instance = new T();
			return _instance;
		}
	}
}
