/*
 * Keeps two persisted, observable brush lists, favorites and recently used, in a single shared
 * instance and lets the UI edit them through static commands. Each add, remove or clear command
 * changes the list, raises change notifications and then rewrites that list's whole XML document
 * through ResourcesService. The lists are read back once, when Instance first builds the object.
 * BrushComparer supplies value-based equality, so duplicates are found by brush content rather
 * than by reference. Static helpers also build visual brushes, snapshot images and frozen solid
 * brushes from elements and colors.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Dravovex
{
    public class BrushService : BindableObject
    {
        #region Protected Members
        /// <summary>
        /// Passes the caller's current SynchronizationContext and thread to BindableObject, so the
        /// object is tied to whichever thread first reads Instance. Only subclasses or Instance can
        /// construct it.
        /// </summary>
        protected BrushService() :
            base(SynchronizationContext.Current, Thread.CurrentThread)
        {
            _comparer = new BrushComparer();
            _favorites = new ObservableCollection<Brush>();
            _recentlyUsed = new ObservableCollection<Brush>();
            // The collections must exist before loading, because both load methods add straight
            // into them.
            LoadFavorites();
            LoadRecentlyUsed();
        }
        #endregion

        #region Public Types
        /// <summary>
        /// Gives value-based equality for the three brush kinds the lists hold. Brushes of
        /// different runtime types never match, and every other brush type compares unequal, even
        /// to itself.
        /// </summary>
        public class BrushComparer : IEqualityComparer<Brush>
        {
            #region IEqualityComparer<Brush> Members
            public bool Equals(Brush x, Brush y)
            {
                // Null on either side counts as unequal, including null compared with null.
                if (x == null || y == null)
                {
                    return false;
                }
                if (x.GetType() != y.GetType())
                {
                    return false;
                }
                // Opacity is compared for every kind, so red at 1.0 and red at 0.5 are different
                // brushes.
                if (x.Opacity != y.Opacity)
                {
                    return false;
                }
                if (x is SolidColorBrush)
                {
                    // Two solid brushes with the same Color and Opacity compare equal even when
                    // they are separate objects.
                    Color c = (x as SolidColorBrush).Color;
                    return c.Equals((y as SolidColorBrush).Color);
                }
                if (x is ImageBrush)
                {
                    // Image brushes match only when their ImageSource objects are equal according
                    // to ImageSource.Equals. TileMode, Stretch and the other layout settings are
                    // not compared.
                    return (x as ImageBrush).ImageSource.Equals((y as ImageBrush).ImageSource);
                }
                if (x is LinearGradientBrush)
                {
                    LinearGradientBrush lg1 = x as LinearGradientBrush;
                    LinearGradientBrush lg2 = y as LinearGradientBrush;
                    // Gradient stops are compared pairwise by index, so the same stops listed in a
                    // different order do not match. StartPoint, EndPoint and the other gradient
                    // settings are not compared.
                    if (lg1.GradientStops.Count != lg2.GradientStops.Count)
                    {
                        return false;
                    }
                    for (int i = 0; i < lg1.GradientStops.Count; i++)
                    {
                        if (!lg1.GradientStops[i].Color.Equals(lg2.GradientStops[i].Color) || lg1.GradientStops[i].Offset != lg2.GradientStops[i].Offset)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false; //other types of brushes are not supported yet
            }
            /// <summary>
            /// Null maps to 0. Any other brush uses its own GetHashCode.
            /// </summary>
            public int GetHashCode(Brush obj)
            {
                if (obj == null)
                {
                    return 0;
                }
                return obj.GetHashCode();
            }
            #endregion
        }
        #endregion

        #region Private Members
        #region Constants
        /// <summary>
        /// These are the resource keys under which ResourcesService reads and writes the two XML
        /// documents.
        /// </summary>
        private const string _favoritesResourceKey = "favoriteBrushes";
        private const string _recentlyUsedResourceKey = "recentlyUsedBrushes";
        #endregion

        #region Fields
        private static GenericCommand _addFavoriteCommand = null;
        private static GenericCommand _addRecentlyUsedCommand = null;
        private static GenericCommand _removeFavoriteCommand = null;
        private static GenericCommand _removeRecentlyUsedCommand = null;
        private static GenericCommand _clearFavoritesCommand = null;
        private static GenericCommand _clearRecentlyUsedCommand = null;
        private SolidColorBrush _selectedSolidBrush = null;
        private ImageBrush _selectedImageBrush = null;
        private Brush _selectedFavoriteBrush = null;
        private LinearGradientBrush _selectedGradientBrush = null;
        private ObservableCollection<Brush> _recentlyUsed;
        private ObservableCollection<Brush> _favorites;
        /// <summary>
        /// This one comparer is used by every duplicate check in the commands and by IsFavorite.
        /// </summary>
        private BrushComparer _comparer;
        private static BrushService _instance = null;
        /// <summary>
        /// This dictionary is keyed by Color and is only read, by GetSolidBrush.
        /// </summary>
        private static Dictionary<Color, SolidColorBrush> _cachedSolidBrushes = new Dictionary<Color, SolidColorBrush>();
        #endregion
        #endregion

        #region Public Members
        #region Properties
        /// <summary>
        /// Each command is built lazily on first read and then shared. Its first delegate does the
        /// work and returns null. Its second delegate accepts only a Brush that is not already a
        /// favorite by comparer equality.
        /// </summary>
        public static GenericCommand AddFavoriteCommand
        {
            get
            {
                if (_addFavoriteCommand == null)
                {
                    _addFavoriteCommand = new GenericCommand(
                        o =>
                        {
                            // The old state is captured before the add, so HasFavorites is
                            // announced only on the change from empty to non-empty.
                            bool hasFavorites = Instance.HasFavorites;
                            // A clone is stored, so later edits to the caller's brush do not
                            // change the saved favorite.
                            Instance._favorites.Add((o as Brush).Clone());
                            Instance.RaisePropertyChanged("Favorites");
                            if (!hasFavorites)
                            {
                                Instance.RaisePropertyChanged("HasFavorites");
                            }
                            // The whole list is rewritten after every change, not only the new
                            // entry.
                            Instance.SaveFavorites();
                            return null;
                        },
                        o => { return ((o is Brush) && (false == Instance._favorites.Contains(o as Brush, Instance._comparer))); });
                }
                return _addFavoriteCommand;
            }
        }
        /// <summary>
        /// This works like AddFavoriteCommand but for the recently used list. Its second delegate
        /// likewise rejects brushes that are already present.
        /// </summary>
        public static GenericCommand AddRecentlyUsedCommand
        {
            get
            {
                if (_addRecentlyUsedCommand == null)
                {
                    _addRecentlyUsedCommand = new GenericCommand(
                        o =>
                        {
                            bool hasRecentlyUsed = Instance.HasRecentlyUsed;
                            Instance._recentlyUsed.Add((o as Brush).Clone());
                            Instance.RaisePropertyChanged("RecentlyUsed");
                            if (!hasRecentlyUsed)
                            {
                                Instance.RaisePropertyChanged("HasRecentlyUsed");
                            }
                            Instance.SaveRecentlyUsed();
                            return null;
                        },
                        o => { return ((o is Brush) && (false == Instance._recentlyUsed.Contains(o as Brush, Instance._comparer))); });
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
                    _removeFavoriteCommand = new GenericCommand(
                        o =>
                        {
                            // Removes the first stored brush that matches the argument by value,
                            // since the stored object is a clone and not the argument itself.
                            // HasFavorites is raised only once the list has become empty.
                            Instance._favorites.Remove(Instance.Favorites.FirstOrDefault<Brush>(b => Instance._comparer.Equals(o as Brush, b)));
                            Instance.RaisePropertyChanged("Favorites");
                            if (false == Instance.HasFavorites)
                            {
                                Instance.RaisePropertyChanged("HasFavorites");
                            }
                            Instance.SaveFavorites();
                            return null;
                        },
                        o => { return ((o is Brush) && (Instance._favorites.Contains(o as Brush, Instance._comparer))); });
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
                            Instance._recentlyUsed.Remove(Instance._recentlyUsed.FirstOrDefault<Brush>(
                                b => Instance._comparer.Equals(o as Brush, b)));
                            Instance.RaisePropertyChanged("RecentlyUsed");
                            if (false == Instance.HasRecentlyUsed)
                            {
                                Instance.RaisePropertyChanged("HasRecentlyUsed");
                            }
                            Instance.SaveRecentlyUsed();
                            return null;
                        },
                        o => { return ((o is Brush) && (Instance._recentlyUsed.Contains(o as Brush, Instance._comparer))); });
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
                            // Both notifications are raised every time, because the list is always
                            // empty after Clear. The second delegate allows clearing only when the
                            // list is non-empty.
                            Instance._favorites.Clear();
                            Instance.RaisePropertyChanged("Favorites");
                            Instance.RaisePropertyChanged("HasFavorites");
                            Instance.SaveFavorites();
                            return null;
                        },
                        o => Instance.HasFavorites);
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
                            Instance._recentlyUsed.Clear();
                            Instance.RaisePropertyChanged("RecentlyUsed");
                            Instance.RaisePropertyChanged("HasRecentlyUsed");
                            Instance.SaveRecentlyUsed();
                            return null;
                        },
                        o => Instance.HasRecentlyUsed);
                }
                return _clearRecentlyUsedCommand;
            }
        }
        /// <summary>
        /// Built lazily on first access. That first read also loads both lists from storage.
        /// </summary>
        public static BrushService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BrushService();
                }
                return _instance;
            }
        }
        public ObservableCollection<Brush> Favorites
        {
            get { return _favorites; }
        }
        public ObservableCollection<Brush> RecentlyUsed
        {
            get { return _recentlyUsed; }
        }
        public bool HasFavorites
        {
            get { return _favorites.Count > 0; }
        }
        public bool HasRecentlyUsed
        {
            get { return _recentlyUsed.Count > 0; }
        }
        public SolidColorBrush SelectedSolidBrush
        {
            // Every read returns a fresh clone, so callers can never change the stored selection
            // in place.
            get { return (null != _selectedSolidBrush) ? _selectedSolidBrush.Clone() : null; }
            set
            {
                // Assigning null clears the selection. Any other value is stored as a clone. The
                // change is announced even when the new value matches the old one.
                _selectedSolidBrush = null;
                if (value != null)
                {
                    _selectedSolidBrush = value.Clone();
                }
                RaisePropertyChanged("SelectedSolidBrush");
            }
        }
        public ImageBrush SelectedImageBrush
        {
            get { return (null != _selectedImageBrush) ? _selectedImageBrush.Clone() : null; }
            set
            {
                _selectedImageBrush = null;
                if (value != null)
                {
                    _selectedImageBrush = value.Clone();
                }
                RaisePropertyChanged("SelectedImageBrush");
            }
        }
        public Brush SelectedFavoriteBrush
        {
            get { return (null != _selectedFavoriteBrush) ? _selectedFavoriteBrush.Clone() : null; }
            set
            {
                _selectedFavoriteBrush = null;
                if (value != null)
                {
                    _selectedFavoriteBrush = value.Clone();
                }
                RaisePropertyChanged("SelectedFavoriteBrush");
            }
        }
        public LinearGradientBrush SelectedGradientBrush
        {
            get { return (null != _selectedGradientBrush) ? _selectedGradientBrush.Clone() : null; }
            set
            {
                _selectedGradientBrush = null;
                if (value != null)
                {
                    _selectedGradientBrush = value.Clone();
                }
                RaisePropertyChanged("SelectedGradientBrush");
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Builds a VisualBrush that shows the element's own area. It throws through
        /// PrismNullArgumentException when the element is null.
        /// </summary>
        public static VisualBrush CreateVisualBrush(FrameworkElement lmnt)
        {
            PrismNullArgumentException.VerifyNotNull(lmnt, "lmnt");

            double width = lmnt.ActualWidth;
            double height = lmnt.ActualHeight;
            // Each dimension falls back to DesiredSize on its own when its actual size is zero, as
            // happens before layout. For example, ActualWidth 0 with DesiredSize.Width 120 gives a
            // width of 120.
            if (width == 0.0)
            {
                width = lmnt.DesiredSize.Width;
            }
            if (height == 0.0)
            {
                height = lmnt.DesiredSize.Height;
            }
            // With absolute units the viewbox covers the rectangle from (0,0) to (width,height) in
            // device-independent units, rather than a fraction of the element's bounds.
            return new VisualBrush(lmnt)
            {
                Viewbox = new Rect(0, 0, width, height),
                ViewboxUnits = BrushMappingMode.Absolute
            };
        }
        public static Image CreateImage(FrameworkElement lmnt)
        {
            PrismNullArgumentException.VerifyNotNull(lmnt, "lmnt");
            double width = lmnt.ActualWidth;
            double height = lmnt.ActualHeight;
            // Unlike CreateVisualBrush, a zero in either dimension replaces both with DesiredSize.
            if (width == 0.0 || height == 0.0)
            {
                width = lmnt.DesiredSize.Width;
                height = lmnt.DesiredSize.Height;
            }
            Image img = new Image();
            img.BeginInit();
            img.Width = width;
            img.Height = height;
            // The Margin is copied, so the snapshot takes up the same layout space as the source
            // element.
            img.Margin = lmnt.Margin;
            img.SnapsToDevicePixels = true;
            // When either size is not positive, the Image is returned with no Source.
            if (width > 0.0 && height > 0.0)
            {
                // Rendering at 96 DPI gives one pixel per device-independent unit. The sizes are
                // rounded up, so 100.4 by 50 becomes a 101 by 50 bitmap. RenderTargetBitmap
                // requires Pbgra32.
                RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)Math.Ceiling(width), (int)Math.Ceiling(height), 96, 96, PixelFormats.Pbgra32);
                renderBitmap.Render(lmnt);
                img.Source = renderBitmap;
            }
            img.EndInit();
            return img;
        }
        /// <summary>
        /// Looks up the color in _cachedSolidBrushes. On a miss it creates a new brush.
        /// </summary>
        public static SolidColorBrush GetSolidBrush(Color c)
        {
            SolidColorBrush brush;
            if (_cachedSolidBrushes.TryGetValue(c, out brush) == false)
            {
                brush = new SolidColorBrush(c);
                // Freezing makes the new brush immutable and lets it be used from any thread.
                brush.Freeze();
            }
            return brush;
        }
        /// <summary>
        /// Membership is decided by BrushComparer, so any brush with equal content counts, not only
        /// the stored instance.
        /// </summary>
        public bool IsFavorite(Brush brush)
        {
            return _favorites.Contains(brush, _comparer);
        }
        #endregion
        #endregion

        #region Private Members
        #region Methods
        private void LoadFavorites()
        {
            // A null document means nothing is stored, and the list stays empty.
            XDocument document = ResourcesService.ReadDocument(_favoritesResourceKey);

            if (document == null)
                return;
            // The document must have a Brushes root. Each child element is read as XAML, and the
            // result is cast to Brush, so a child that is not a brush throws.
            foreach (XElement e in document.Element(XName.Get("Brushes")).Elements())
            {
                _favorites.Add((Brush)e.ReadXaml(false));
            }
        }
        private void LoadRecentlyUsed()
        {
            XDocument document = ResourcesService.ReadDocument(_recentlyUsedResourceKey);

            if (document == null)
                return;
            foreach (XElement e in document.Element(XName.Get("Brushes")).Elements())
            {
                _recentlyUsed.Add((Brush)e.ReadXaml(false));
            }
        }
        /// <summary>
        /// Writes every current favorite in list order under a new Brushes root, replacing the
        /// stored document.
        /// </summary>
        private void SaveFavorites()
        {
            XElement element = new XElement(XName.Get("Brushes"));
            foreach (var b in _favorites)
            {
                element.WriteXaml(b);
            }
            ResourcesService.WriteDocument(_favoritesResourceKey, new XDocument(element));
        }
        /// <summary>
        /// Mirrors SaveFavorites for the recently used list and its key.
        /// </summary>
        private void SaveRecentlyUsed()
        {
            XElement element = new XElement(XName.Get("Brushes"));
            foreach (var b in _recentlyUsed)
            {
                element.WriteXaml(b);
            }
            ResourcesService.WriteDocument(_recentlyUsedResourceKey, new XDocument(element));
        }
        #endregion
        #endregion

    }
}
