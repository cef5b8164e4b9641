using UnityEngine;
using Unity.CustomSerialization;
using MimeDex.Extensions;
using System;

namespace MimeDex.EventSystem
{
    [Serializable]
    public class StringDictionary : SerializableDictionary<string, string>
    { }
}
