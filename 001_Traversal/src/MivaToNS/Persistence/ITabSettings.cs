using System.Collections.Generic;
namespace MivaToNS.Persistence {
    /// <summary>
    /// Settings for one tab, exposed as a name plus a key/value map so they can be saved and
    /// restored generically.
    /// </summary>
    internal interface ITabSettings {
        string GetTabName();
        Dictionary<string,object> GetKeyValues();
        void SetKeyValue(string  key,object  value);
    }
}
