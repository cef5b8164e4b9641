/*
 * Builds, once, a table of one instance per ICommand type keyed by its Name, and a list of
 * IPageAttribute instances sorted by Priority, finding both by reflection through GetChildTypes.
 * EnsureReady must run before Get or Names, because both read the dictionary without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MimeDex.EventSystem
{
  public static class CommandRegistry
  {
    private static Dictionary<string, ICommand> AvailableCommands;
    public static List<IPageAttribute> PageAttributes { get; private set; }

    public static List<string> Names { get { return new List<string>(AvailableCommands.Keys); } }

    public static void EnsureReady()
    {
      if (AvailableCommands != null)
        return;

      AvailableCommands = new Dictionary<string, ICommand>();

      var commandTypes = typeof(ICommand).GetChildTypes();

      foreach (var commandType in commandTypes)
      {
        var command = (ICommand)Activator.CreateInstance(commandType);

        // Add throws on a duplicate key, so two command types that return the same Name stop
        // registration partway.
        AvailableCommands.Add(command.Name, command);
      }

      var attributes = typeof(IPageAttribute).GetChildTypes();
      PageAttributes = attributes.Select(e => (IPageAttribute)Activator.CreateInstance(e)).OrderBy(e => e.Priority).ToList();
    }

    public static ICommand Get(string name)
    {
      if (!AvailableCommands.ContainsKey(name))
        return null;

      return AvailableCommands[name];
    }
  }
}
