/*
 * String-keyed value dictionary; Get gives default(T) for a missing key and throws
 * InvalidCastException when the value has another type.
 */
using System.Collections.Generic;

public class Params : Dictionary<string, object> {
	public static Params Put() {
		return new Params();
	}

	public static Params Put(string key, object value) {
		return new Params { { key, value } };
	}

	public T Get<T>(string key) {
		object value;
		return TryGetValue(key, out value) ? (T)value : default(T);
	}
}
