/*
 * Stores contacts twice: in a list that keeps insertion order for index access, and in a
 * dictionary keyed by email for lookups. Every add, remove and clear updates both, so their counts
 * stay equal. Emails are compared with the dictionary's default case-sensitive ordinal rule, so
 * two emails that differ only in case count as different contacts. Updates work by removing and
 * re-adding, and Clone builds fresh Contact objects.
 */
using System.Collections.Generic;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Base.Online.Contacts
{
    public class Contacts
    {
        List<Contact> _listContacts = null;
        Dictionary<string, Contact> _dictContacts;

        public Contacts()
        {
            _listContacts = new List<Contact>();
            _dictContacts = new Dictionary<string, Contact>();
        }

        public int Count { get { return _listContacts.Count; } }

        /// <summary>
        /// The key is the contact's email; a missing key raises the dictionary's
        /// KeyNotFoundException rather than returning null.
        /// </summary>
        public Contact this[string name]
        {
            get
            {
                return _dictContacts[name];
            } 
        }

        public Contact this[int index]
        {
            get
            {
                return _listContacts[index];
            } 
        }

        /// <summary>
        /// When a contact with the same email is already present, this returns false and keeps the
        /// stored contact.
        /// </summary>
        public bool AddContact(Contact contact)
        {
            if(!_dictContacts.ContainsKey(contact.Email))
            {
                _dictContacts.Add(contact.Email, contact);
                _listContacts.Add(contact);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for any non-null argument, even if some of its contacts were skipped as
        /// duplicates.
        /// </summary>
        public bool AddContacts(Contacts contacts)
        {
            if (contacts != null)
            {
                for (int i = 0; i < contacts.Count; i++)
                {
                    AddContact(contacts[i]);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces by removing and then adding, so an updated contact moves to the end of the
        /// index order.
        /// </summary>
        public bool UpdateContact(Contact contact)
        {
            if (_dictContacts.ContainsKey(contact.Email))
            {
                RemoveContact(contact.Email);
                AddContact(contact);
                return true;
            }
            return false;
        }

        /// <summary>
        /// this doesnt remove or add items. it only updates existing ones
        /// </summary>
        /// <param name="contacts"></param>
        /// <returns></returns>
        public bool UpdateContacts(Contacts contacts)
        {    
            // Contacts whose email is not present are ignored, and the result is true regardless.
            for (int i = 0; i < contacts.Count; i++)
            {
                UpdateContact(contacts[i]);
            }
            return true;
        }

        public bool ContainsContact(string email)
        {
            if (_dictContacts.ContainsKey(email))
            {
                return true;
            }
            return false;
        }

        public bool RemoveContact(string name)
        {
            if (_dictContacts.ContainsKey(name))
            {
                _dictContacts.Remove(name);
                // Both collections hold the same emails, so FindIndex finds the matching list
                // entry here.
                _listContacts.RemoveAt(_listContacts.FindIndex(c => c.Email == name));
                return true;
            }
            return false;
        }

        public bool RemoveContact(int i)
        {
            if (i >= _listContacts.Count || i < 0)
            {
                return false;
            }
            _dictContacts.Remove(_listContacts[i].Email);
            _listContacts.RemoveAt(i);
            return true;
        }

        public void ClearAll()
        {
            _dictContacts.Clear();
            _listContacts.Clear();
        }

        public Contacts Clone()

        {
            Contacts contacts = new Contacts();
            for(int i =0; i < _listContacts.Count; i++)
            {
                // Each contact is rebuilt through the checking constructor, so changes to a
                // clone's contacts don't touch the originals.
                Contact c = new Contact(_listContacts[i].Email, _listContacts[i].DisplayName, _listContacts[i].Company, _listContacts[i].IsOnline , _listContacts[i].UserRight, _listContacts[i].UserState);
                contacts.AddContact(c);
            }

            return contacts;

        }

    }
}
