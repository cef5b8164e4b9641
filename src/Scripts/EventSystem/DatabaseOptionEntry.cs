/*
 * Describes one data literal: key, name, flags, and delegates that read or write a value by
 * integer index.
 */
using System;
using static MimeDex.EventSystem.InventoryDatabase;

namespace MimeDex.EventSystem
{
  public class DatabaseOptionEntry
  {
    public string Key;
    public string Name;
    public bool Virtual;
    public bool AutoDefineConstants;
    public string[] TranslatableFields;

    public Action<int, int> SetValue;
    public Func<int, int> GetValue;
    public Func<ILiteral[]> GetDatabase;
  }
}
