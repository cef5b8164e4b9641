/*
 * Reflection helpers that scan every type in all loaded assemblies for classes assignable to a
 * given type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class TypeExtensions {
	/// <summary>
	/// The result includes the type itself when it is a class, and also includes abstract classes.
	/// </summary>
	public static List<Type> GetChildTypes(this Type type) {
		return AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(e => e.GetTypes())
                        .Where(t => type.IsAssignableFrom(t) && t.IsClass)
                        .ToList();
	}
	//I know this shouldn't be here, but gosh darn it its needed
	public static T Instantiate<T>(this Type type) where T : class {
		// Creates an instance of the first match in assembly order with its parameterless
		// constructor. First throws when no class matches, and the as cast yields null if the
		// instance is not a T.
		return Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
		               .SelectMany(e => e.GetTypes())
		               .Where(t => type.IsAssignableFrom(t) && t.IsClass)
		               .First()) as T;
	}
}
