/*
 * Attribute that a class can carry several times, each one describing a command. A command is
 * given either as data (an alias, content and named attribute values) or as a public static
 * creation method found through reflection. The two constructors fill different fields, so readers
 * must check for null. The data form leaves CreationMethod null, and the method form leaves
 * Attributes, AttributeDictionary and Content null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Reflection;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class CommandCreationMacroAttribute: Attribute
{
    public CommandCreationMacroAttribute(string command, string[] attributes = null, string alias = null, string content = null, string[] attributeValues = null)
    {
        Command = command;
        Attributes = attributes;
        if (Attributes != null)
        {
            AttributeDictionary = new Dictionary<string, string>();
            for (int i = 0; i < attributes.Length; i++)
            {
                // Values pair with names by index, and a missing or short attributeValues gives
                // null. For example, names {a,b,c} with values {1} give a=1, b=null and c=null. A
                // repeated name keeps its last value.
                AttributeDictionary[attributes[i]] = attributeValues != null && attributeValues.Length > i ? attributeValues[i] : null;
            }
        }
        Alias = alias ?? command;
        Content = content;
    }

    public CommandCreationMacroAttribute(string command, Type type, string methodName)
    {
        Command = command;

        // Only public static methods match, and an overloaded name makes GetMethod throw
        // AmbiguousMatchException.
        CreationMethod = type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public);

        if (CreationMethod == null)
        {
            // A missing method is only logged, which leaves CreationMethod null instead of
            // failing.
            Debug.LogErrorFormat("No such method {0} in {1}", methodName, type);
        }
        Alias = command;
    }

    public readonly string Command;
    public readonly string[] Attributes;
    public readonly Dictionary<string, string> AttributeDictionary;
    public readonly string Alias;
    public readonly string Content;

    public readonly MethodInfo CreationMethod;
}
