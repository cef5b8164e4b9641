/*
 * Indexes items by ID; null gives an empty dictionary, and a repeated ID throws ArgumentException.
 */
using System.Collections.Generic;
using System.Linq;

public static class IdentifiableExtensions {
	public static Dictionary<string, T> AsDictionary<T>(this IEnumerable<T> items) where T : IIdentifiable {
		return (items ?? Enumerable.Empty<T>()).ToDictionary(e => e.ID);
	}
}
