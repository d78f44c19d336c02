/*
 * Keeps the login data of all information sources in a dictionary keyed by LoginData.ID and writes
 * it as one ISM.LDT element with an ISM.LD child per entry. Lookups by an unknown ID return null
 * rather than throwing. UpdateLoginData can also have the local manager service save the matching
 * information source.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager
{
    public class LoginDataTable
    {
        internal const string _RootNode = "ISM.LDT";
        private Dictionary<string, LoginData> _table;

        internal LoginDataTable()
        {
            this._table = new Dictionary<string, LoginData>();
        }

        /// <summary>
        /// Deserialize adds to the current entries, and Dictionary.Add throws on an ID already
        /// present, so a reload needs Clear first.
        /// </summary>
        internal void Clear()
        {
            this._table = new Dictionary<string, LoginData>();
        }

        /// <summary>
        /// An unknown ID is ignored.
        /// </summary>
        internal void RemoveLoginData(string id)
        {
            if (!this._table.ContainsKey(id))
            {
                return;
            }

            this._table.Remove(id);
        }

        public LoginData this[string id]
        {
            get
            {
                return this.GetLoginData(id);
            }
        }

        public bool HasLoginData(string id)
        {
            return this._table.ContainsKey(id);
        }

        public LoginData GetLoginData(string id)
        {
            if (!this._table.ContainsKey(id))
            {
                return null;
            }

            return this._table[id];
        }

        /// <summary>
        /// Inserts or replaces the entry under ld.ID. With updateManager true it also saves the
        /// information source found under that ID, so the source must exist in the manager.
        /// </summary>
        public void UpdateLoginData(LoginData ld, bool updateManager)
        {
            if (ld == null) { throw Exceptions.NullReference("ld"); }

            this._table[ld.ID] = ld;

            if (updateManager)
            {
                LocalManagerService.SaveInfosource(InformationSourceManagerDocument.GetManager().GetInformationSource(ld.ID));
            }
        }

        /// <summary>
        /// Expects the reader on ISM.LDT. Each LoginData constructor consumes its own element, and
        /// any other node before the closing tag makes that constructor throw. The final Read steps
        /// past the closing tag, or past a self-closing empty table.
        /// </summary>
        internal void Deserialize(XmlTextReader reader)
        {
            if (reader == null)
            {
                throw Exceptions.NullReference("reader");
            }

            if (!reader.Name.Equals(LoginDataTable._RootNode))
            {
                throw DeserializationException.Generate(reader.Name, LoginDataTable._RootNode);
            }

            if (!reader.IsEmptyElement)
            {
                reader.Read();

                while (!(reader.Name.Equals(LoginDataTable._RootNode) && reader.NodeType == XmlNodeType.EndElement))
                {
                    LoginData ld = new LoginData(reader);
                    // Throws if two stored entries share an ID.
                    this._table.Add(ld.ID, ld);
                }
            }

            reader.Read();
        }

        /// <summary>
        /// Entries come out in dictionary enumeration order; an empty table becomes an element with
        /// no children.
        /// </summary>
        internal void Serialize(XmlTextWriter writer)
        {
            if (writer == null)
            {
                throw Exceptions.NullReference("writer");
            }

            writer.WriteStartElement(LoginDataTable._RootNode);

            foreach (KeyValuePair<string, LoginData> kp in this._table)
            {
                kp.Value.Serialize(writer);
            }

            writer.WriteEndElement();
        }
    }
}
