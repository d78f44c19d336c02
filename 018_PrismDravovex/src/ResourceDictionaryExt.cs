/*
 * Resource dictionary that takes SharedDictionary entries and merges each one's resolved
 * dictionary into itself as the entry is added.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Prism.Dravovex
{
    public class ResourceDictionaryExt : ResourceDictionary
    {
        public class SharedDictionaryCollection : Collection<SharedDictionary>
        {
            ResourceDictionaryExt _host;
            internal SharedDictionaryCollection(ResourceDictionaryExt host)
            {
                _host = host;
            }

            protected override void InsertItem(int index, SharedDictionary item)
            {
                // The item is stored first, then its Resolve result is appended to
                // MergedDictionaries, so the merged dictionary may be a cached instance shared
                // with other hosts.
                base.InsertItem(index, item);
                _host.MergedDictionaries.Add(item.Resolve());
            }
        }

        ResourceDictionaryExt.SharedDictionaryCollection _sharedDictionaries;
        public ResourceDictionaryExt.SharedDictionaryCollection SharedDictionaries
		{
			get 
			{
                // Created on first read and bound to this host, so inserts made from markup reach
                // its MergedDictionaries.
                if (_sharedDictionaries == null)
                {
                    _sharedDictionaries = new ResourceDictionaryExt.SharedDictionaryCollection(this);
                }
                return _sharedDictionaries; 
			}
			set
			{
                throw new NotImplementedException();
			}
		}

        public ResourceDictionaryExt()
        { }
    }
}
