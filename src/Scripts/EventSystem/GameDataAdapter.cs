
/*
 * Resolves literal keys to DatabaseOptions entries and forwards reads and writes to that entry's
 * GetValue and SetValue delegates, using the integer index as the key.
 */
namespace MimeDex.EventSystem
{
  /// Maps literals to static database lookups and assignments
  public class GameDataAdapter : IDataAdapter
  {
    public bool Has(string literal)
    {
      return DatabaseOptions.Entries.ContainsKey(literal);
    }

    public int Get(string literal, int key)
    {
      return DatabaseOptions.Entries[literal].GetValue(key);
    }

    public void Set(string literal, int key, int value)
    {
      DatabaseOptions.Entries[literal].SetValue(key, value);
    }
  }
}
