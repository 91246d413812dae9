/*
 * Holds one shared static map from string keys to integer indexes.
 */
using System.Collections.Generic;
using App.Licensing;
internal class KeyIndexTable {
    /// <summary>
    /// Stays null until some code assigns it.
    /// </summary>
    internal static Dictionary<string,int> KeyIndexes;
}
