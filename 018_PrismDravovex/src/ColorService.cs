/*
 * Keeps two process-wide color lists, favorites and recently used, behind a lazily created single
 * instance and six static commands that add, remove or clear entries. Each command changes a list
 * and raises a change notification for that list property. It raises the matching Has property
 * only when the list's emptiness changes. It then writes the whole list back as an XML document
 * with a "Colors" root under a fixed resource key. The constructor fills both lists from those
 * documents, so the first read of Instance also reads storage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using System.Xml.Linq;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Dravovex
{
	public class ColorService : BindableObject
	{
        /// <summary>
        /// Keys under which each list is stored; changing one means colors saved under the old key
        /// are no longer found at load.
        /// </summary>
        private const string _favoritesResourceKey = "favoriteColors";
        private const string _recentlyUsedResourceKey = "recentlyUsedColors";

        /// <summary>
        /// Each command is created on first read of its property and always acts on Instance, so
        /// every caller shares the same command objects.
        /// </summary>
        private static GenericCommand _addFavoriteCommand;
        private static GenericCommand _addRecentlyUsedCommand;
        private static GenericCommand _removeFavoriteCommand;
        private static GenericCommand _removeRecentlyUsedCommand;
        private static GenericCommand _clearFavoritesCommand;
        private static GenericCommand _clearRecentlyUsedCommand;

        private ObservableCollection<Color> _recentlyUsed;
        private ObservableCollection<Color> _favorites;

		private static ColorService _instance;

		/// <summary>
		/// Protected so that instances come through Instance; the synchronization context and
		/// thread current at that first read are passed to the base. Both collections must exist
		/// before the Load calls, which add into them.
		/// </summary>
		protected ColorService()
			: base(SynchronizationContext.Current, Thread.CurrentThread)
		{
			_favorites = new ObservableCollection<Color>();
			_recentlyUsed = new ObservableCollection<Color>();

            LoadFavorites();
            LoadRecentlyUsed();
		}

		#region Commands
		public static GenericCommand AddFavoriteCommand
		{
			get
			{
				if (_addFavoriteCommand == null)
				{
					// The predicate is true only for a Color not already in favorites, so
					// duplicates and non-Color parameters are refused.
					_addFavoriteCommand = new GenericCommand(
						o =>
						{
							// Emptiness is read before the add so HasFavorites is raised only on
							// the empty-to-non-empty step: adding to 0 colors fires both
							// notifications, adding to 3 fires only Favorites.
							Boolean hasColors = ColorService.Instance.HasFavorites;
							ColorService.Instance._favorites.Add((Color)o);
							ColorService.Instance.RaisePropertyChanged("Favorites");
							if (!hasColors)
							{
								ColorService.Instance.RaisePropertyChanged("HasFavorites");
							}

							// The whole list is rewritten after every change, so storage follows
							// the collection command by command.
							ColorService.Instance.SaveFavorites();

							return null;
						},
						o => o is Color && (!ColorService.Instance._favorites.Contains((Color)o))
					);
				}

				return _addFavoriteCommand;
			}
		}
		public static GenericCommand AddRecentlyUsedCommand
		{
			get
			{
				if (_addRecentlyUsedCommand == null)
				{
					// Same shape as AddFavoriteCommand, applied to the recently used list with its
					// own key and notifications.
					_addRecentlyUsedCommand = new GenericCommand(
						o =>
						{
							Boolean hasColors = ColorService.Instance.HasRecentlyUsed;
							ColorService.Instance._recentlyUsed.Add((Color)o);
							ColorService.Instance.RaisePropertyChanged("RecentlyUsed");
                            if (!hasColors)
							{
								ColorService.Instance.RaisePropertyChanged("HasRecentlyUsed");
							}

                            ColorService.Instance.SaveRecentlyUsed();

							return null;
						},
						o => o is Color && (!ColorService.Instance._recentlyUsed.Contains((Color)o))
					);
				}

				return _addRecentlyUsedCommand;
			}
		}
		
		public static GenericCommand RemoveFavoriteCommand
		{
			get
			{
				if (_removeFavoriteCommand == null)
				{
					// The predicate is true only when the parameter is a Color currently in
					// favorites.
					_removeFavoriteCommand = new GenericCommand(
						o =>
						{
							ColorService.Instance._favorites.Remove((Color)o);
							ColorService.Instance.RaisePropertyChanged("Favorites");
							// Checked after removal, so HasFavorites is raised only when the last
							// color goes: removing from 1 leaves 0 and fires it, removing from 2
							// leaves 1 and does not.
							if (!ColorService.Instance.HasFavorites)
							{
								ColorService.Instance.RaisePropertyChanged("HasFavorites");
							}

                            ColorService.Instance.SaveFavorites();

							return null;
						},
						o => (o is Color && ColorService.Instance._favorites.Contains((Color)o))
					);
				}

				return _removeFavoriteCommand;
			}
		}
		public static GenericCommand RemoveRecentlyUsedCommand
		{
			get
			{
				if (_removeRecentlyUsedCommand == null)
				{
					_removeRecentlyUsedCommand = new GenericCommand(
						o =>
						{
							ColorService.Instance._recentlyUsed.Remove((Color)o);
							ColorService.Instance.RaisePropertyChanged("RecentlyUsed");
							if (!ColorService.Instance.HasRecentlyUsed)
							{
								ColorService.Instance.RaisePropertyChanged("HasRecentlyUsed");
							}

                            ColorService.Instance.SaveRecentlyUsed();

							return null;
						},
						o => o is Color && ColorService.Instance._recentlyUsed.Contains((Color)o)
					);
				}

				return _removeRecentlyUsedCommand;
			}
		}

		public static GenericCommand ClearFavoritesCommand
		{
			get 
			{
				if (_clearFavoritesCommand == null)
				{
					_clearFavoritesCommand = new GenericCommand(
						o =>
						{
							// Clearing raises both notifications without checking; the predicate
							// allows this only while the list has at least one color.
							ColorService.Instance._favorites.Clear();
							ColorService.Instance.RaisePropertyChanged("Favorites");
							ColorService.Instance.RaisePropertyChanged("HasFavorites");

                            ColorService.Instance.SaveFavorites();

							return null;
						},
						o => ColorService.Instance.HasFavorites
					);
				}

				return _clearFavoritesCommand;
			}
		}
		public static GenericCommand ClearRecentlyUsedCommand
		{
			get 
			{
				if (_clearRecentlyUsedCommand == null)
				{
					_clearRecentlyUsedCommand = new GenericCommand(
						o =>
						{
							ColorService.Instance._recentlyUsed.Clear();
							ColorService.Instance.RaisePropertyChanged("RecentlyUsed");
							ColorService.Instance.RaisePropertyChanged("HasRecentlyUsed");

                            ColorService.Instance.SaveRecentlyUsed();

							return null;
						},
						o => ColorService.Instance.HasRecentlyUsed
					);
				}

				return _clearRecentlyUsedCommand;
			}
		}
		#endregion

		/// <summary>
		/// Creates the single instance on first read, which is when both lists are loaded from
		/// storage.
		/// </summary>
		public static ColorService Instance
		{
			get 
			{
				if (_instance == null)
				{
					_instance = new ColorService();
				}

				return _instance; 
			}
		}

		public ObservableCollection<Color> Favorites
		{
			get { return _favorites; }
		}
		public ObservableCollection<Color> RecentlyUsed
		{
			get { return _recentlyUsed; }
		}

		/// <summary>
		/// Derived from the count and not stored, which is why the commands raise its notification
		/// themselves.
		/// </summary>
		public Boolean HasFavorites
		{
			get { return _favorites.Count > 0; }
		}
		public Boolean HasRecentlyUsed
		{
			get { return _recentlyUsed.Count > 0; }
		}

        private void LoadFavorites()
        {
            // A null document means nothing is stored yet, and the list stays empty.
            var doc = ResourcesService.ReadDocument(_favoritesResourceKey);

            if (doc == null)
            { // Just return early if there's nothing to load
                return;
            }    

            // Expects a root "Colors" element whose children each convert to one Color, in stored
            // order; this is the shape SaveFavorites writes.
            foreach (var fav in doc.Element("Colors").Elements())
            {
                _favorites.Add(SerializationExtensions.GetColor(fav));
            }
        }
        private void LoadRecentlyUsed()
        {
            var doc = ResourcesService.ReadDocument(_recentlyUsedResourceKey);

            if (doc == null)
            { // Just return early if there's nothing to load
                return;
            }

            foreach (var rcl in doc.Element("Colors").Elements())
            {
                _recentlyUsed.Add(SerializationExtensions.GetColor(rcl));
            }
        }

        private void SaveFavorites()
        {
            // Each color becomes one child of a "Colors" root, matching what LoadFavorites reads
            // back.
            var colors = new XElement("Colors", _favorites.Select(c => SerializationExtensions.GetElement(c)));

            ResourcesService.WriteDocument(_favoritesResourceKey, new XDocument(new[] { colors }));
        }
        private void SaveRecentlyUsed()
        {
            var colors = new XElement("Colors", _recentlyUsed.Select(c => SerializationExtensions.GetElement(c)));

            ResourcesService.WriteDocument(_recentlyUsedResourceKey, new XDocument(new[] { colors }));
        }
	}
}
