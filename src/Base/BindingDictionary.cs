/*
 * Declares a Unity-serializable dictionary type from string keys to UnityEngine.Object values.
 */
using System;
using System.Security;
using Unity.CustomSerialization;
using UnityEngine;

[System.Serializable]
public class BindingDictionary : SerializableDictionary<string, UnityEngine.Object>
{ }
