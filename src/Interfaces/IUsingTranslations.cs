/*
 * Lists the localization keys that an implementer uses.
 */
using System.Collections.Generic;

namespace MimeDex.EventSystem {
    public interface IUsingTranslations {
        IEnumerable<string> GetLocalizedKeys();
    }
}
