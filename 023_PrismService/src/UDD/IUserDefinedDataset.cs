/*
 * Describes a server dataset that is read by key, together with its header metadata. GetValue
 * looks up a value by one key, a key array, or a key plus a column. Load fills the set and
 * IsLoaded reports whether that has happened. The header lists names, dimensions, panels and
 * column info.
 */
using System;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service.UDD
{
    /// <summary>
    /// server object representation
    /// </summary>
    public interface IUserDefinedDataSet
    {
        object GetValue(string[] keys);
        object GetValue(string key);
        object GetValue(string key, string column);

        void Load();
        bool IsLoaded { get; }

        IUserDefinedHeader Header { get; }
    }

    /// <summary>
    /// server object representation
    /// </summary>
    public interface IUserDefinedHeader
    {
        string Format { get; }
        string Key { get; }
        string Value { get; }
        bool CaseSensitiveKeys { get; }
        String Name { get; }
        String[] Dimensions { get; }
        DatasetColumnInfo Export { get; }

        DatasetColumnInfo GetColumn(String name);

        DatasetColumnInfo[] Columns { get; }
        String[] Panels { get; }
    }    
}
