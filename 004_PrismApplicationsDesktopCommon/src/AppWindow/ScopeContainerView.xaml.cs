/*
 * WPF user control that shows the scope items of a ScopeContainerViewModel, accepts Sets dropped
 * onto it, hosts a toolbar popup and exposes theme brushes for its XAML bindings. Setting the
 * Model dependency property runs HandleModelChanged, which detaches the old model and attaches the
 * new one as DataContext, together with an observer on the model's SheetViewModel. The observer
 * shows a settings button panel whenever the matching sheet property changes, and the popup's
 * Showing handler collapses all three panels again before each display. The static converters let
 * the bindings decide, from the items and the show-all flag, which items and which button are
 * visible. Only the Environment constructor creates the notify manager and wires the popup, so
 * RefreshColorScheme and the popup callbacks depend on that constructor having been used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prism.Applications.Desktop.Common.AppWindow.MainView;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Window;
using Prism.Dravovex;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base;
using Environment = Prism.Runtime.AES.Host.Environment;
using Colors = Prism.Runtime.Common.Drawing.Window.Colors;

namespace Prism.Applications.Desktop.Common.AppWindow
{
    public partial class ScopeContainerView : UserControl, IManagedNotifyPropertyChanged, INotifyPropertyChanged, IDisposable
    {
        #region Static data

        /// <summary>
        /// Being static, this one settings reference is shared by every instance of the view.
        /// </summary>
        public static readonly Settings__StudioWindow Settings = Settings__StudioWindow.Instance;

        /// <summary>
        /// Every theme gets a fixed blue brush.
        /// </summary>
        public static GenericConverter<ThemeColor, Brush> ShowAllDimensionsButtonForegroundBrushResolver = 
            new GenericConverter<ThemeColor, Brush>(
                args => BrushService.GetSolidBrush(Color.FromArgb(0xff, 0x4a, 0x84, 0xd4)));

        public static GenericConverter<SheetDocument, string> SheetTooltipProvider = new GenericConverter<SheetDocument, string>(
            args =>
            {
                string caption = null;

                // done
                return caption;
            });

        /// <summary>
        /// Expects the item in args[0] and the show-all-dimension-items flag in args[1]; a flag
        /// that is not a bool collapses the item. Dimension items are shown only while the flag is
        /// true, and other items are always shown: a dimension item with false gives Collapsed,
        /// with true gives Visible.
        /// </summary>
        public static GenericMultiValueConverter ItemVisibilityResolver = new GenericMultiValueConverter(
            args =>
            {
                if (!(args[1] is bool)) return Visibility.Collapsed;
                bool showAllDimensionItems = (bool)args[1];

                // The direct cast throws if the first binding value is some other type.
                ScopeContainerViewItem item = (ScopeContainerViewItem)args[0];
                if (item.Set.IsDimension && !showAllDimensionItems) return Visibility.Collapsed;

                // done
                return Visibility.Visible;
            }
            );

        /// <summary>
        /// Shows the button only when the flag in args[1] is false and args[2] is a non-empty
        /// sequence in which every item is a dimension. For example [dimension, dimension] with
        /// false gives Visible, [dimension, set] gives Collapsed on the first non-dimension item,
        /// and an empty list gives Collapsed.
        /// </summary>
        public static GenericMultiValueConverter ShowAllDimensionsButtonVisibilityResolver = new GenericMultiValueConverter(
            args =>
            {
                if (!(args[1] is bool)) return Visibility.Collapsed;
                bool showAllDimensionItems = (bool) args[1];
                var items = args[2] as IEnumerable<ScopeContainerViewItem>;
                if (null == items || showAllDimensionItems) return Visibility.Collapsed;

                // Records whether the loop saw at least one item, so an empty sequence falls
                // through to Collapsed instead of Visible.
                bool eqs = false;
                foreach (ScopeContainerViewItem item in items)
                {
                    eqs = true;
                    if (!item.Set.IsDimension)
                    {
                        return Visibility.Collapsed;
                    }
                }

                if (!eqs) return Visibility.Collapsed;

                // done
                return Visibility.Visible;
            }
        );

        /// <summary>
        /// Passes through the bool in args[1], or false when it is not a bool; args[0] is not read.
        /// </summary>
        public static GenericMultiValueConverter IsMultiLineResolver = new GenericMultiValueConverter(
            args =>
            {
                return args[1] is bool ? (bool)args[1] : false;
            }
        );

        #endregion // Static data

        #region Backing Members

        /// <summary>
        /// Defaults to null, and a new value invalidates measure, arrange and render; every change
        /// goes through HandleModelChanged.
        /// </summary>
        public static DependencyProperty ModelProperty = DependencyProperty.Register("Model",
            typeof(ScopeContainerViewModel), typeof(ScopeContainerView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, new PropertyChangedCallback(HandleModelChanged)));

        private Environment _env;
        private Set _draggedSet;
        private NotifyPropertyChangedManager _notifyManager;
        /// <summary>
        /// Non-null only while a model is attached; it is replaced on each attach and cleared on
        /// detach.
        /// </summary>
        private InstanceObserver<SheetDocumentWinformsVisual> _sheetViewObserver;

        #endregion // Backing members

        #region Properties

        public ScopeContainerViewModel Model
        {
            get { return (ScopeContainerViewModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        #endregion // Properties

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion // Events

        #region Control event management

        /// <summary>
        /// Detach runs before attach so the previous observer's handlers are unregistered before
        /// the field is overwritten with the new observer.
        /// </summary>
        static private void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScopeContainerView view = d as ScopeContainerView;

            view.DettachModel((ScopeContainerViewModel)e.OldValue);
            view.AttachModel((ScopeContainerViewModel)e.NewValue);
        }

        /// <summary>
        /// The model argument is not used; cleanup works from the view's own state and also runs
        /// when the old value is null, as on the first assignment.
        /// </summary>
        void DettachModel(ScopeContainerViewModel model)
        {
            DataContext = null;
            _toolbarPopup.Hide(false);
            if (null != _sheetViewObserver)
            {
                _sheetViewObserver.UnregisterHandler("IsMultiLine");
                _sheetViewObserver.UnregisterHandler("IsShowingDimensionNames");
                _sheetViewObserver.UnregisterHandler("IsShowingAllDimensionItems");
                _sheetViewObserver = null;
            }
        }

        /// <summary>
        /// A null model leaves DataContext null and no observer in place. Otherwise, a change to
        /// IsMultiLine, IsShowingDimensionNames or IsShowingAllDimensionItems on the SheetViewModel
        /// makes the matching button panel and its buttons visible.
        /// </summary>
        void AttachModel(ScopeContainerViewModel model)
        {
            if (null == model) return;
            DataContext = model;

            _sheetViewObserver = new InstanceObserver<SheetDocumentWinformsVisual>(model.SheetViewModel);
            _sheetViewObserver.RegisterHandler("IsMultiLine", v => UpdateSettingsItemButtonsPanelVisibility(buttonPanel_IsMultiLine, Visibility.Visible));
            _sheetViewObserver.RegisterHandler("IsShowingDimensionNames", v => UpdateSettingsItemButtonsPanelVisibility(buttonPanel_IsShowingDimensionNames, Visibility.Visible));
            _sheetViewObserver.RegisterHandler("IsShowingAllDimensionItems", v => UpdateSettingsItemButtonsPanelVisibility(buttonPanel_IsShowingAllDimensionItems, Visibility.Visible));
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="ScopeContainerView"/> class.
		/// </summary>
		public ScopeContainerView()
        {
            InitializeComponent();

            // indicate that control may receive drop
            AllowDrop = true;
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="ScopeContainerView"/> class.
		/// </summary>
		public ScopeContainerView(Environment env) : this()
        {
            // check arguments/members
            PrismNullArgumentException.VerifyNotNull(env, "env");

            // cache member
            _env = env;

            // create notify manager
            _notifyManager = new NotifyPropertyChangedManager(this);

            // Each time the popup is about to show, this handler collapses the three settings
            // panels, so a panel reappears only after its sheet property changes.
            _toolbarPopup.Showing += new EventHandler<Prism.Runtime.Base.CancelableArgs<Prism.Dravovex.FlyingContentBehavior>>(HandleToolbarPopupShowing);
            // The popup consults this callback on clicks inside it to decide whether to close.
            _toolbarPopup.DetermineClosureOnClick = DeterminePopupClosureOnButtonClick;
        }

        /// <summary>
        /// Removal with a new delegate instance works because delegates compare equal by target and
        /// method.
        /// </summary>
        public void Dispose()
        {
            // release managed resources
            _env = null;
            _notifyManager = null;

            _toolbarPopup.Showing -= new EventHandler<Prism.Runtime.Base.CancelableArgs<Prism.Dravovex.FlyingContentBehavior>>(HandleToolbarPopupShowing);
            _toolbarPopup.DetermineClosureOnClick = null;
        }

        /// <summary>
        /// Applies the same visibility to every UIElement child and then to the panel itself, so
        /// the panel and its buttons never differ.
        /// </summary>
        void UpdateSettingsItemButtonsPanelVisibility(StackPanel panel, Visibility v)
        {
            foreach (UIElement buttonControl in panel.Children.OfType<UIElement>())
            {
                buttonControl.Visibility = v;
            }
            panel.Visibility = v;
        }

        #endregion // Control event handling

        #region Theme management

        public Color ToolbarLeft
        {
            // The toolbar gradient uses white at varying alpha, left 70 vs right 200.
            get { return new Color { A = (byte)70, R = 255, G = 255, B = 255 }; }
        }

        public Color ToolbarRight
        {
            get { return new Color { A = (byte)200, R = 255, G = 255, B = 255 }; }
        }

        /// <summary>
        /// Every getter in this region builds a new brush or color from the current Colors values
        /// on each read, so a change notification is enough for bindings to pick up a new theme.
        /// </summary>
        public Brush ThemedBackground
        {
            get { return new SolidColorBrush(ColorTools.ConvertFromGdi(Colors.MainTabSelected2)); }
        }

        /// <summary>
        /// Vertical gradient from ItemTop to ItemBottom.
        /// </summary>
        public Brush ItemBackground
        {
            get { return new LinearGradientBrush(ItemTop, ItemBottom, new Point(0, 0), new Point(0, 1)); }
        }

        public Brush ThemedBorder
        {
            get { return new SolidColorBrush(ColorTools.ConvertFromGdi(Colors.ToolbarDarkBorder)); }
        }

        public Brush DimensionCaption
        {
            get { return new SolidColorBrush(ColorTools.ConvertFromGdi(Colors.FormTitle)); }
        }

        public Brush SetCaption
        {
            get { return new SolidColorBrush(ColorTools.ConvertFromGdi(Colors.FormSubtitleFore)); }
        }

        public Brush ItemBorder
        {
            get { return new SolidColorBrush(ColorTools.ConvertFromGdi(Colors.ToolbarDarkBorder)); }
        }

        public Brush ItemBorderLight
        {
            get { return new SolidColorBrush(ColorTools.ConvertFromGdi(Colors.ToolbarLightBorder)); }
        }

        public Color ItemTop
        {
            get { return new Color { A = (byte)128, R = 255, G = 255, B = 255 }; }
        }

        public Color ItemDimensionTop
        {
            get { return new Color {  A = (byte)255, R = 255, G = 255, B = 255}; }
        }

        public Color ItemDimensionMid
        {
            get { return new Color { A = (byte)128, R = 255, G = 255, B = 255 }; }
        }

        public Brush ItemDimensionBackground
        {
            get
            {
                // Fully opaque white at the top, half alpha (128) at the middle, and fully
                // transparent from 0.7 down to the bottom.
                return new LinearGradientBrush(new GradientStopCollection(new[] { new GradientStop(ItemDimensionTop, 0), new GradientStop(ItemDimensionMid, 0.5), new GradientStop(Color.FromArgb(0x00, 0xff, 0xff, 0xff), 0.7) }), new Point(0, 0), new Point(0, 1));
            }
        }

        public Color ItemBottom
        {
            get { return new Color { A = (byte)24, R = 255, G = 255, B = 255 }; }
        }

        /// <summary>
        /// Raises change notification for all fourteen theme properties so that bindings re-read
        /// them; it needs _notifyManager, which only the Environment constructor sets.
        /// </summary>
        public void RefreshColorScheme()
        {
            _notifyManager.RaisePropertyChanged("DimensionCaption");
            _notifyManager.RaisePropertyChanged("SetCaption");
            _notifyManager.RaisePropertyChanged("ItemBorder");
            _notifyManager.RaisePropertyChanged("ItemBorderLight");
            _notifyManager.RaisePropertyChanged("ItemDimensionTop");
            _notifyManager.RaisePropertyChanged("ItemDimensionMid");
            _notifyManager.RaisePropertyChanged("ItemTop");
            _notifyManager.RaisePropertyChanged("ItemBottom");
            _notifyManager.RaisePropertyChanged("ThemedBorder");
            _notifyManager.RaisePropertyChanged("ThemedBackground");
            _notifyManager.RaisePropertyChanged("ToolbarLeft");
            _notifyManager.RaisePropertyChanged("ToolbarRight");
            _notifyManager.RaisePropertyChanged("ItemBackground");
            _notifyManager.RaisePropertyChanged("ItemDimensionBackground");
        }

        #endregion // Theme management
        #region INotifyPropertyChanged implementation

        public void RaisePropertyChanged(PropertyChangedEventArgs args)
        {
            // Copying the event to a local keeps the null check and the call on the same delegate,
            // even if a handler unsubscribes in between.
            PropertyChangedEventHandler tmpEvent = PropertyChanged;
            if (null != tmpEvent) tmpEvent(this, args);
        }

        #endregion // INotifyPropertyChanged implementation

        #region Data entry
        #region DragDrop

        /// <summary>
        /// Marks the event handled and allows a copy only when a model is attached and the data
        /// carries a Set; otherwise the cursor shows no drop.
        /// </summary>
        protected override void OnPreviewDragEnter(DragEventArgs e)
        {
            base.OnPreviewDragEnter(e);
            e.Handled = true;

            if (null == Model)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            Set set = DragAndDrop.GetDraggedData<Set>(e.Data);
            if (null == set)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            e.Effects = DragDropEffects.Copy;
        }

        /// <summary>
        /// With no model attached the drop is ignored; otherwise the dragged Set is passed to the
        /// model's AddItem.
        /// </summary>
        protected override void OnPreviewDrop(DragEventArgs e)
        {
            base.OnPreviewDrop(e);
            if (null == Model) return;
            Model.AddItem(DragAndDrop.GetDraggedData<Set>(e.Data));
        }
        /// <summary>
        /// Re-evaluated on every move and based only on whether the data carries a Set, so it shows
        /// Copy or None as the pointer moves.
        /// </summary>
        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            base.OnPreviewDragOver(e);
            e.Handled = true;

            Set set = DragAndDrop.GetDraggedData<Set>(e.Data);
            if (null == set)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            e.Effects = DragDropEffects.Copy;
        }

        #endregion // DragDrop

        #region Scope management

        private void HandleToolbarPopupShowing(object sender, Prism.Runtime.Base.CancelableArgs<FlyingContentBehavior> e)
        {
            UpdateSettingsItemButtonsPanelVisibility(buttonPanel_IsMultiLine, Visibility.Collapsed);
            UpdateSettingsItemButtonsPanelVisibility(buttonPanel_IsShowingDimensionNames, Visibility.Collapsed);
            UpdateSettingsItemButtonsPanelVisibility(buttonPanel_IsShowingAllDimensionItems, Visibility.Collapsed);
        }

        /// <summary>
        /// Only a Button bound to the model's SwitchToCommand closes the popup; any other element,
        /// including other buttons, leaves it open.
        /// </summary>
        private bool DeterminePopupClosureOnButtonClick(UIElement lmnt)
        {
            return (lmnt is Button && ((Button) lmnt).Command == Model.SwitchToCommand);
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
        }

        private void HandleSetItemClick(object sender, RoutedEventArgs e)
        {
        }

        #endregion // Scope management
        #endregion // Data entry
    }
}
