/*
 * Keeps per-group lists of recently used names, newest first, in a static dictionary that the
 * static constructor loads once from the "recents" resource document. Add moves or inserts a name
 * at the front, caps the group at 12 entries and writes the whole dictionary back. Remove and the
 * Trim methods change only the in-memory lists, which reach storage on the next Add. Name matching
 * ignores case, while group keys use the dictionary's default case-sensitive comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Collections;
using Prism.Runtime.Base;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base
{
    public static class RecentService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static RecentService()
        {
            Load();
        }

        /// <summary>
        /// Expects Recents/Groups with one child per group that carries a Name attribute and Item
        /// children; the tag name of the group elements is not checked. A missing document leaves
        /// the dictionary empty. A missing Recents or Groups element, or a repeated group name,
        /// makes the load throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Load()
        {
            _recents = new Dictionary<string, List<Recent>>();
            XDocument document = ResourcesService.ReadDocument(key);
            if (document == null)
            {
                return;
            }

            IEnumerable<XElement> enumerable = from item in document.Element("Recents").Element("Groups").Elements() select item;
            foreach (XElement element in enumerable)
            {
                List<Recent> list = new List<Recent>();
                _recents.Add(element.Attribute("Name").Value, list);

                list.AddRange(from item in element.Elements("Item") select Recent.FromXml(item));
            }
         }

        /// <summary>
        /// Rebuilds the document from scratch with one Group element per dictionary entry, in
        /// enumeration order, and hands it to ResourcesService under the same key that Load reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Save()
        {
            XDocument document = new XDocument();
            XElement content;
            XElement element2 = new XElement("Groups");
            document.Add(new XElement("Recents", element2));

            foreach (KeyValuePair<string, List<Recent>> pair in _recents)
            {
                content = new XElement("Group", new XAttribute("Name", pair.Key));
                content.Add(from item in pair.Value select item.GetXml());
                element2.Add(content);
            }
            ResourcesService.WriteDocument(key, document);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Remove(string group, string name)
        {
            List<Recent> list;

            if (!_recents.TryGetValue(group, out list))
            {
                return;
            }

            list.RemoveAll((Recent item) => item.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Keeps the first count entries. The captured index counts rule calls, and Trim calls the
        /// rule once per entry in list order. With count 2 and four entries the calls return false,
        /// false, true, true, so the last two go; a count of 0 or less empties the group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrimCount(string group, int count)
        {
            int index = 0;
            Trim(@group, file => index++ >= count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrimInvalidFiles(string group)
        {
            // Removes entries with empty names and local paths that no longer exist. Names
            // starting with two backslashes, which are network paths, are kept without any
            // existence check.
            Trim(@group, file => string.IsNullOrEmpty(file.Name) || (!file.Name.StartsWith(@"\\") && !File.Exists(file.Name)));
        }

        /// <summary>
        /// Filters the group in place. After a removal the index stays put because the next entry
        /// slides into that slot, so each entry is tested exactly once. A null rule or an unknown
        /// group does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Trim(string group, Func<Recent, bool> rule)
        {
            if (rule == null)
            {
                return;
            }

            List<Recent> list;

            if (!_recents.TryGetValue(group, out list))
            {
                return;
            }

            int index = 0;
            while (index < list.Count)
            {
                if (!rule(list[index]))
                {
                    index++;
                    continue;
                }

                list.RemoveAt(index);
            }
         }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Recent> GetItems(string group)
        {
            // Returns the stored list itself, so changes made through a cast reach the service.
            // For an unknown group it returns a fresh empty list that is not stored.
            List<Recent> emptyList;

            if (!_recents.TryGetValue(group, out emptyList))
            {
                emptyList = new List<Recent>();
            }

            return emptyList;
         }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasItems(string group)
        {
            List<Recent> list;

            if (!_recents.TryGetValue(group, out list))
            {
                return false;
            }
            return (list.Count > 0);
        }

        /// <summary>
        /// Null or empty arguments are ignored. Re-adding an existing name in any case moves it to
        /// the front with a new timestamp and the spelling now given. Past 12 entries only the
        /// last, oldest entry is dropped, and then the whole set is saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Add(string group, string name)
        {
            List<Recent> list;
            Recent recent;

            if (string.IsNullOrEmpty(group) || string.IsNullOrEmpty(name))
                return;

            if (!_recents.TryGetValue(group, out list))
            {
                list = new List<Recent>();
                _recents.Add(group, list);
            }

            recent = list.FirstOrDefault((Recent r) => r.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (recent != null)
            {
                list.Remove(recent);
            }

            list.Insert(0, new Recent(name, DateTime.Now));
            if (list.Count > MaxRecents)
            {
                list.RemoveAt(list.Count - 1);
            }
            Save();
        }

        private static Dictionary<string, List<Recent>> _recents;
        const int MaxRecents = 12;
        const string key = "recents";

        public class Recent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal Recent(string name, DateTime lastAccessed)
            {
                this.Name = name;
                this.LastAccessed = lastAccessed;
            }

            /// <summary>
            /// Reads the long as DateTime ticks.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal Recent(string name, long lastAccessed)
            {
                this.Name = name;
                this.LastAccessed = new DateTime(lastAccessed);
            }

            /// <summary>
            /// Returns null for a null element; a missing Name attribute throws.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Recent FromXml(XElement item)
            {
                if (item == null)
                {
                    return null;
                }
                return new Recent(item.Attribute("Name").Value, item.GetAttDateTime("LastAccessed"));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal XElement GetXml()
            {
                XElement element = new XElement("Item");
                element.SetAtt("Name", this.Name);
                element.SetAtt("LastAccessed", this.LastAccessed);
                return element;
            }

            public DateTime LastAccessed 
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this.lastAccessed;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    this.lastAccessed = value;
                }
            }

            public string Name 
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this.name;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    this.name = value;
                }
            }

            DateTime lastAccessed;
            string name;
        }
    }
}
