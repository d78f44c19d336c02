/*
 * Caches resource dictionaries by source string so the same dictionary object is reused wherever
 * that source is requested. Get holds each one strongly, while GetWeak holds only a weak reference
 * and builds a new dictionary once the old one has been collected. SharedDictionary chooses
 * between the two in Resolve. The attached Dictionaries property adds cached dictionaries to an
 * element's merged resources, or removes them, as its value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace Prism.Dravovex
{
    public class SharedDictionary
    {
        public SharedDictionary()
        { }
        public SharedDictionary(String source)
        {
            Source = source;
        }

        public Boolean IsSharedAsWeak { get; set; }
        public String Source { get; set; }
        public ResourceDictionary Resolve()
        {
            if (IsSharedAsWeak)
            {
                return SharedDictionaries.GetWeak(Source);
            }
            return SharedDictionaries.Get(Source);
        }
    }
	public static class SharedDictionaries
	{
        /// <summary>
        /// Strong cache filled by Get; nothing removes entries, and it is the only cache consulted
        /// when the attached property is cleared.
        /// </summary>
        private static Dictionary<String, ResourceDictionary> _dictionaries = new Dictionary<string, ResourceDictionary>();
        private static Dictionary<String, Prism.Runtime.Base.ObjectModel.WeakReference<ResourceDictionary>> _weakDictionaries = new Dictionary<String, Prism.Runtime.Base.ObjectModel.WeakReference<ResourceDictionary>>();

		public static DependencyProperty DictionariesProperty = DependencyProperty.RegisterAttached("Dictionaries", typeof(String), typeof(SharedDictionaries), 
			new PropertyMetadata(null, HandleDictionariesPropertyChanged));

		public static String GetDictionaries(DependencyObject d)
		{
			return (String)d.GetValue(DictionariesProperty);
		}

		public static void SetDictionaries(DependencyObject d, String dictionaries)
		{
			d.SetValue(DictionariesProperty, dictionaries);
		}

		/// <summary>
		/// Only FrameworkElement and FrameworkContentElement expose Resources here; any other
		/// element throws.
		/// </summary>
		private static void HandleDictionariesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            IList<ResourceDictionary> resources = null;
			if (d is FrameworkElement)
			{
                resources = ((FrameworkElement)d).Resources.MergedDictionaries;
			}
			else if (d is FrameworkContentElement)
			{
                resources = ((FrameworkContentElement)d).Resources.MergedDictionaries;
			}
			else
			{
				throw new NotImplementedException();
			}

			var oldUriCollection = (String)e.OldValue;
			var newUriCollection = (String)e.NewValue;

			// An empty new value removes the dictionaries named in the old value, but only those
			// present in the strong cache; a non-empty value resolves each listed source through
			// Get and appends it.
			if (String.IsNullOrEmpty(newUriCollection))
			{
				if (!String.IsNullOrEmpty(oldUriCollection))
				{
					var toBeRemoved = SplitMultiUri(oldUriCollection)
						.Where(uri => _dictionaries.ContainsKey(uri))
                        .Select(uri => _dictionaries[uri]);
                    Collections.RemoveRange(resources, toBeRemoved);
				}
			}
			else
			{
				var toBeAdded = SplitMultiUri(newUriCollection)
					.Select(uri => SharedDictionaries.Get(uri));
				resources.AddRange(toBeAdded);
			}
		}

		private static IEnumerable<String> SplitMultiUri(String multiUri)
		{
			if (String.IsNullOrEmpty(multiUri))
			{
				return new List<String>(0);
			}

			// Sources are separated by ':' and empty pieces are dropped, so "a.xaml::b.xaml"
			// yields two entries.
			var splitArray = multiUri.Split(':');

            return splitArray.Where(uri => !String.IsNullOrEmpty(uri));
		}

        public static ResourceDictionary Create(String uri)
        {
            // Each source is taken as a relative Uri, and the dictionary is built as a
            // ResourceDictionaryExt.
            return new ResourceDictionaryExt() { Source = new Uri(uri, UriKind.Relative) };
        }

        public static ResourceDictionary GetWeak(String uri)
        {
            ResourceDictionary resourceDictionary = null;

            Prism.Runtime.Base.ObjectModel.WeakReference<ResourceDictionary> reference = null;
            // A missing or dead reference leads to a new dictionary, whose weak reference replaces
            // the entry for this source.
            if (_weakDictionaries.TryGetValue(uri, out reference) && reference.IsAlive)
            {
                resourceDictionary = reference.Target;
            }
            else
            {
                resourceDictionary = Create(uri);
                reference = new Prism.Runtime.Base.ObjectModel.WeakReference<ResourceDictionary>(resourceDictionary);
                _weakDictionaries[uri] = reference;
            }

            return resourceDictionary;
        }

        public static ResourceDictionary Get(String uri)
        {
            ResourceDictionary resourceDictionary = null;
            // The first request for a source creates and stores its dictionary; later requests
            // return that same object.
            if (!_dictionaries.TryGetValue(uri, out resourceDictionary))
            {
                resourceDictionary = Create(uri);
                _dictionaries[uri] = resourceDictionary;
            }

            return resourceDictionary;
        }
    }
}
