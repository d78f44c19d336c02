/*
 * Keeps a bindable list of recent entries stored by RecentService under one key. Each reload drops
 * invalid files, caps the stored list at eight, and copies up to eight items into a fresh
 * collection. Add and Remove change the store and then reload with change notifications. A lazily
 * created static instance lets callers share one list.
 */
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base;
using static Prism.Runtime.Base.RecentService;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LanveRel.Abacus.UI
{
    public class RecentClouds : BindableObject
    {
        private const int MaxRecentsCount = 8;
        private const string Key = "RecentClouds";
        private static RecentClouds _instance;
        private ObservableCollection<Recent> _items;

        /// <summary>
        /// Nothing is bound yet during construction, so the first load raises no notifications.
        /// </summary>
        public RecentClouds() : base(ThreadContextType.Current) { Reload(false); }

        public static RecentClouds Instance
        {
            get
            {
                // Created on first access and then reused.
                if (_instance == null)
                    _instance = new RecentClouds();

                return _instance;
            }
        }

        public ObservableCollection<Recent> Items
        {
            get { return _items; }
        }

        public IEnumerable<Recent> TopItems
        {
            get
            {
                if (_items == null) return null;
                // A lazy view of the first five items. Reload replaces the collection instead of
                // changing it, so bindings pick up the new items only through the TopItems
                // notification.
                return _items.Take(5);
            }
        }

        public bool HasItems
        {
            // Dereferences _items without a check; Reload in the constructor always assigns it
            // first.
            get { return _items.Count > 0; }
        }

        private void Reload(bool notify)
        {
            RecentService.TrimInvalidFiles(Key);
            RecentService.TrimCount(Key, MaxRecentsCount);

            // A new collection is built each time instead of clearing the old one. Bindings
            // therefore learn of changes from the notifications at the end of this method, not
            // from collection events.
            _items = new ObservableCollection<Recent>();

            int count = 0;
            foreach (var item in RecentService.GetItems(Key))
            {
                // The cap is applied again while copying, so Items never holds more than eight
                // entries, even if the store returns more.
                if (count >= MaxRecentsCount) break;
                _items.Add(item);
                count++;
            }

            if (notify)
            {
                RaisePropertyChanged("Items");
                RaisePropertyChanged("TopItems");
                RaisePropertyChanged("HasItems");
            }
        }

        public void Remove(string filename)
        {
            RecentService.Remove(Key, filename);
            Reload(true);
        }

        public void Add(string filename)
        {
            // A null or empty name is ignored, and the store and list stay unchanged.
            if (string.IsNullOrEmpty(filename)) return;
            RecentService.Add(Key, filename);
            Reload(true);
        }
    }
}
