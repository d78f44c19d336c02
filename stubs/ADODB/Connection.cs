// Stand-in for ADODB (ActiveX Data Objects COM interop): a connection whose Properties are the
// keywords of its connection string, as the OLE DB Data Link dialog reads and writes them.
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ADODB
{
    public class Property
    {
        private readonly _Connection owner;
        internal Property(_Connection owner, string name) { this.owner = owner; Name = name; }
        public string Name { get; private set; }
        public object Value
        {
            get { return owner.GetKeyword(Name); }
            set { owner.SetKeyword(Name, value); }
        }
    }

    public class Properties
    {
        private readonly _Connection owner;
        internal Properties(_Connection owner) { this.owner = owner; }
        public Property this[object index] { get { return new Property(owner, Convert.ToString(index)); } }
    }

    public interface _Connection
    {
        string ConnectionString { get; set; }
        string Provider { get; set; }
        Properties Properties { get; }
        void Open(string ConnectionString, string UserID, string Password, int Options);
        object GetKeyword(string name);
        void SetKeyword(string name, object value);
    }

    public class ConnectionClass : _Connection
    {
        private readonly DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
        private readonly Dictionary<string, object> extra = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public string ConnectionString
        {
            get { return builder.ConnectionString; }
            set { builder.ConnectionString = value ?? string.Empty; }
        }

        public string Provider
        {
            get { return (string)GetKeyword("Provider"); }
            set { SetKeyword("Provider", value); }
        }

        public Properties Properties { get { return new Properties(this); } }

        public object GetKeyword(string name)
        {
            object v;
            if (builder.TryGetValue(name, out v)) return v;
            return extra.TryGetValue(name, out v) ? v : null;
        }

        public void SetKeyword(string name, object value)
        {
            // Dialog settings such as "Persist Security Info" are kept aside, not written into the string.
            if (value is bool) extra[name] = value;
            else builder[name] = value;
        }

        /// <summary>No OLE DB provider is reachable here: opening always fails.</summary>
        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            throw new InvalidOperationException("ADODB is not available on this platform.");
        }
    }
}
