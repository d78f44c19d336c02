/*
 * Records who may access something: an everyone flag that defaults to true, a list of user emails,
 * and an optional name. Contains matches emails case-insensitively. The data is written in two XML
 * forms. GetXml builds a Rights element, while Serialize and Deserialize use a PrismDocumentRights
 * element with an _everyOne attribute. In both forms, users go into attributes numbered from
 * User0.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Collections;

namespace Prism.Runtime.Base.Online.Contacts
{
    public class Rights
    {
        private const bool constEveryOne = true;
        bool _everyOne;
        List<String> _userList;
        string _name = null;

        /// <summary>
        /// Starts with access for everyone and an empty user list; the other constructor keeps the
        /// caller's list itself rather than a copy.
        /// </summary>
        public Rights()
        {
            _everyOne = constEveryOne;
            _userList = new List<string>();
        }

        public Rights(bool everyone, List<String> userlist)
        {
            _everyOne = everyone;
            _userList = userlist;
        }
        public string Name { get { return _name; } set { _name = value; } }
        public bool EveryOne { get { return _everyOne; } set { _everyOne = value; } }
        public List<String> UserList
        {
            get
            {
                // Created on first read, so callers can add to the list even after it was set to
                // null.
                if (_userList == null)
                {
                    _userList = new List<string>();
                }
                return _userList;
            }
            set { _userList = value; }
        }

        public bool Contains(String email)
        {
            if (String.IsNullOrEmpty(email))
            {
                return false;
            }
            if (_userList == null)
            {
                return false;
            }

            for (int i = 0; i < _userList.Count; i++)
            {
                if (_userList[i].Equals(email,StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public Rights Clone()
        {
            // Copies the flag and each entry into a new list, so editing the clone's list leaves
            // this one unchanged.
            List<string> _newuserlist = new List<string>();
            IEnumerator enumerator = (IEnumerator)_userList.GetEnumerator();
            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                String p = (String)enumerator.Current;
                _newuserlist.Add(p);
            }
            return new Rights(_everyOne, _newuserlist);
        }


        public XElement GetXml()
        {
            XElement node = new XElement("Rights");
            // A null name is replaced by an empty string, and that value is also stored back into
            // the property.
            if (Name == null)
            {
                Name = "";
            }
            node.SetAtt("Name", Name);
            node.SetAtt("EveryOne", _everyOne);
            if (_userList != null)
            {
                for (int i = 0; i < _userList.Count; i++)
                {
                    // Users become attributes by position; for example, a list of two gives User0
                    // and User1.
                    node.SetAtt(string.Intern("User" + i.ToString()), _userList[i]);
                }
            }


            return node;
        }

        public void LoadXml(XElement root)
        { 
        }


        public void Deserialize(XmlTextReader reader)
        {
            // The reader reads first, so it must be positioned just before the rights element, not
            // on it.
            reader.Read();
            if (!reader.Name.Equals("PrismDocumentRights"))
            {
               throw Exceptions.DeserializationException.Generate(reader.Name, "PrismDocumentRights");
            }

            if (reader.MoveToAttribute("_everyOne"))
            {
                _everyOne = Boolean.Parse(reader.Value);
            }
            int i = 0;
            // The postfix increment tries User0, User1 and so on until one is missing. For
            // example, if User0 and User1 exist but User2 doesn't, two names are appended after
            // any existing entries.
            while(reader.MoveToAttribute("User" + i++))  
            {
                if (_userList == null)
                {
                    _userList = new List<string>();
                }
                _userList.Add(reader.Value);
            
            }

        }

        public void Serialize(XmlTextWriter writer)
        {
            writer.WriteStartElement("PrismDocumentRights");
            writer.WriteAttributeString("_everyOne", _everyOne.ToString());
            if (_userList != null)
            {
                IEnumerator enumerator = (IEnumerator)_userList.GetEnumerator();
                enumerator.Reset();
                int i = 0;
                while (enumerator.MoveNext())
                {
                    writer.WriteAttributeString("User" + i++, enumerator.Current.ToString());
                }
            }

            writer.WriteEndElement();
        }
    }
}
