/*
 * Integer storage addressed by a literal name plus an integer key, with an existence check.
 */
using System.Collections.Generic;

namespace MimeDex.EventSystem {
    using Params = IDictionary<string, object>;

    public interface IDataAdapter {
        bool Has(string literal);

        int Get(string literal, int key);

        void Set(string literal, int key, int value);
    }
}
