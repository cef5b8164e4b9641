/*
 * Declares four class-level attributes that tag types with metadata: a set of command names, a
 * condition type, a flag to hide from the command list and three translation strings. Each may
 * appear once per class and is inherited by subclasses.
 */
using System;

namespace MimeDex.EventSystem
{
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class CustomCommandInspectorAttribute : Attribute
  {
    public readonly string[] Commands;

		/// <summary>
		/// With params, callers list any number of command names directly, and with none Commands
		/// is an empty array.
		/// </summary>
		public CustomCommandInspectorAttribute(params string[] commands) : base()
		{
			this.Commands = commands;
		}
  }
	
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class CustomPageAttributeInspectorAttribute : Attribute
  {
    public readonly Type ConditionType;

    public CustomPageAttributeInspectorAttribute(Type conditionType) : base()
    {
      this.ConditionType = conditionType;
    }
  }

	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class HideInCommandListAttribute : Attribute
	{
    public HideInCommandListAttribute() : base()
    { }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class TranslationSelectorsAttribute : Attribute
	{
		public readonly string Name, KeyLocation, Selector;

    public TranslationSelectorsAttribute(string name, string keyLocation, string selector) : base()
		{
			this.Name = name;
			this.KeyLocation = keyLocation;
			this.Selector = selector;
		}
	}
}
