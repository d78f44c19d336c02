/*
 * Provides a WPF brush picker that keeps one brush per kind (solid, linear gradient, image,
 * favorite) alongside a single SelectedBrush that mirrors whichever kind EditorState names.
 * Setting SelectedBrush routes the value into the matching per-kind property by its runtime type.
 * Each per-kind handler pushes the value back into SelectedBrush only when its kind is active, and
 * always stores it in the shared BrushService singleton, so a new editor starts from the last
 * brushes used. Switching EditorState swaps SelectedBrush to that kind's stored brush. Solid and
 * image template parts get nested view models bound two-way to the per-kind properties, and every
 * SelectedBrush change raises a bubbling routed event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using Microsoft.Win32;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.Properties;


namespace Prism.Dravovex.Controls {
  /// <summary>
  /// Only the solid and image parts receive view models in OnApplyTemplate. Each part is optional,
  /// and a missing part leaves its per-kind property unbound.
  /// </summary>
  [TemplatePart(Name = "PART_GradientBrushEditor", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_SolidBrushEditor", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_ImageBrushEditor", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_FavoriteBrushEditor", Type = typeof(FrameworkElement))]
  /// <summary>
  /// A control that allows the user to select a brush.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is a major user interface control and needs to adhere directly to the Editor architecture and derivatives.")]
  public class BrushEditor : Control {

    #region Private Fields
    #region Dependency Properties
    /// <summary>
    /// Backing DependencyProperty for the SelectedBrush property.
    /// </summary>
    public static readonly DependencyProperty SelectedBrushProperty =
        DependencyProperty.Register(
          "SelectedBrush",
          typeof(Brush),
          typeof(BrushEditor),
          new PropertyMetadata(null, new PropertyChangedCallback(HandleSelectedBrushChanged))
        );

    /// <summary>
    /// Backing DependencyProperty for the SelectedSolidBrush property.
    /// </summary>
    public static readonly DependencyProperty SelectedSolidBrushProperty =
        DependencyProperty.Register(
          "SelectedSolidBrush",
          typeof(SolidColorBrush),
          typeof(BrushEditor),
          new PropertyMetadata(null, new PropertyChangedCallback(HandleSelectedSolidBrushChanged))
        );

    /// <summary>
    /// Backing DependencyProperty for the SelectedGradientBrush property.
    /// </summary>
    public static readonly DependencyProperty SelectedGradientBrushProperty =
        DependencyProperty.Register(
          "SelectedGradientBrush",
          typeof(Brush),
          typeof(BrushEditor),
          new PropertyMetadata(null, new PropertyChangedCallback(HandleSelectedGradientBrushChanged))
        );

    /// <summary>
    /// Backing DependencyProperty for the SelectedImageBrush property.
    /// </summary>
    public static readonly DependencyProperty SelectedImageBrushProperty =
        DependencyProperty.Register(
          "SelectedImageBrush",
          typeof(ImageBrush),
          typeof(BrushEditor),
          new PropertyMetadata(null, new PropertyChangedCallback(HandleSelectedImageBrushChanged))
        );

    /// <summary>
    /// Backing DependencyProperty for the SelectedFavoriteBrush property.
    /// </summary>
    public static readonly DependencyProperty SelectedFavoriteBrushProperty =
        DependencyProperty.Register(
          "SelectedFavoriteBrush",
          typeof(Brush),
          typeof(BrushEditor),
          new PropertyMetadata(null, new PropertyChangedCallback(HandleSelectedFavoriteBrushChanged))
        );

    /// <summary>
    /// Backing DependencyProperty for the EditorState property.
    /// </summary>
    public static readonly DependencyProperty EditorStateProperty =
        DependencyProperty.Register(
          "EditorState",
          typeof(BrushEditorState),
          typeof(BrushEditor),
          new PropertyMetadata(BrushEditorState.Solid, new PropertyChangedCallback(HandleEditorStateChanged))
        );

    /// <summary>
    /// Converter for converting BrushEditorState to tabControl.SelectedIndex
    /// </summary>
    [SuppressMessage("NOTE", "IDE0017:オブジェクトの初期化を簡略化できます", Justification = "<保留中>")]
    public static readonly GenericConverter<BrushEditorState, int> EditorStateToIndexConverter =
        new GenericConverter<BrushEditorState, int>(
          (args) => { return (int)args.Value; },
          (args) => { return (BrushEditorState)args.Value; }
        );
    #endregion
    /// <summary>
    /// Backing field for the BrowseImageCommand property.
    /// </summary>
    GenericCommand _browseImageCommand;
    #endregion

    #region Public Properties
    #region Dependency Properties
    /// <summary>
    /// Gets or sets the SelectedBrush. This is a DependencyProperty.
    /// </summary>
    public Brush SelectedBrush { get { return (Brush)GetValue(SelectedBrushProperty); } set { SetValue(SelectedBrushProperty, value); } }
    private static void HandleSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      BrushEditor matCtrl = d as BrushEditor;
      Brush brush = (Brush)e.NewValue;
			// Routing is by runtime type, checked in order. Null, RadialGradientBrush and any
			// other type leave every per-kind property untouched, so only the routed event fires.
			if (brush is SolidColorBrush) { 
				// The per-kind handler sets SelectedBrush back when its kind is active. Because it
				// is the same reference, the dependency property sees no change, so the round trip
				// stops after one step.
				matCtrl.SelectedSolidBrush = (SolidColorBrush)e.NewValue;
			}
			else if (brush is LinearGradientBrush) { 
				matCtrl.SelectedGradientBrush = brush;
			}
			else if (brush is ImageBrush) { 
				matCtrl.SelectedImageBrush = (ImageBrush)brush;
			}
      // Raised after routing, so handlers already see the per-kind property updated.
      matCtrl.OnSelectedBrushChanged(brush, (Brush)e.OldValue);
    }
    /// <summary>
    /// Gets or sets the SelectedSolidBrush. This is a DependencyProperty.
    /// </summary>
    public SolidColorBrush SelectedSolidBrush { get { return (SolidColorBrush)GetValue(SelectedSolidBrushProperty); } set { SetValue(SelectedSolidBrushProperty, value); } }
    private static void HandleSelectedSolidBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      BrushEditor matCtrl = d as BrushEditor;
      // Stored brushes of inactive kinds change silently; the visible SelectedBrush only follows
      // the kind the editor is showing.
      if (matCtrl.EditorState == BrushEditorState.Solid) {
        matCtrl.SelectedBrush = (Brush)e.NewValue;
      }
      // Written on every change, including the values the constructor copies in, so the next
      // BrushEditor constructed starts from these brushes.
      BrushService.Instance.SelectedSolidBrush = (SolidColorBrush)e.NewValue;
    }
    /// <summary>
    /// Gets or sets the SelectedGradientBrush. This is a DependencyProperty.
    /// </summary>
		public Brush SelectedGradientBrush { get { return (Brush)GetValue(SelectedGradientBrushProperty); } set {
				SetValue(SelectedGradientBrushProperty, value); } }
    private static void HandleSelectedGradientBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      BrushEditor matCtrl = d as BrushEditor;
      if (matCtrl.EditorState == BrushEditorState.Gradient) {
        matCtrl.SelectedBrush = (Brush)e.NewValue;
      }
      BrushService.Instance.SelectedGradientBrush = (LinearGradientBrush)e.NewValue;
    }
    /// <summary>
    /// Gets or sets the SelectedImageBrush. This is a DependencyProperty.
    /// </summary>
    public ImageBrush SelectedImageBrush { get { return (ImageBrush)GetValue(SelectedImageBrushProperty); } set { SetValue(SelectedImageBrushProperty, value); } }
    private static void HandleSelectedImageBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      BrushEditor matCtrl = d as BrushEditor;
      if (matCtrl.EditorState == BrushEditorState.Image) {
        matCtrl.SelectedBrush = (ImageBrush)e.NewValue;
      }
      BrushService.Instance.SelectedImageBrush = (ImageBrush)e.NewValue;
    }
    /// <summary>
    /// Gets or sets the SelectedFavoriteBrush. This is a DependencyProperty.
    /// </summary>
    public Brush SelectedFavoriteBrush { get { return (Brush)GetValue(SelectedFavoriteBrushProperty); } set { SetValue(SelectedFavoriteBrushProperty, value); } }
    private static void HandleSelectedFavoriteBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      BrushEditor matCtrl = d as BrushEditor;
      if (matCtrl.EditorState == BrushEditorState.Favorites) {
        matCtrl.SelectedBrush = (Brush)e.NewValue;
      }
      BrushService.Instance.SelectedFavoriteBrush = (Brush)e.NewValue;
    }
    /// <summary>
    /// Gets or sets the EditorState. This is a DependencyProperty.
    /// </summary>
    public BrushEditorState EditorState { get { return (BrushEditorState)GetValue(EditorStateProperty); } set { SetValue(EditorStateProperty, value); } }
    private static void HandleEditorStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      BrushEditor matCtrl = d as BrushEditor;
      // Example: switching from Solid to Image sets SelectedBrush to SelectedImageBrush.
      // HandleSelectedBrushChanged routes it back to SelectedImageBrush unchanged and raises
      // SelectedBrushChanged. Setting the state it already has does not reach this callback.
      switch ((BrushEditorState)e.NewValue) {
        case BrushEditorState.Solid: matCtrl.SelectedBrush = matCtrl.SelectedSolidBrush; break;
        case BrushEditorState.Gradient: matCtrl.SelectedBrush = matCtrl.SelectedGradientBrush; break;
        case BrushEditorState.Image: matCtrl.SelectedBrush = matCtrl.SelectedImageBrush; break;
        case BrushEditorState.Favorites: matCtrl.SelectedBrush = matCtrl.SelectedFavoriteBrush; break;
      }
    }
    #endregion
    #region BrowseImageCommand
    /// <summary>
    /// Gets or sets - BrowseImageCommand
    /// </summary>
    public GenericCommand BrowseImageCommand {
      get {
        // Created on first access and reused afterwards; the delegate ignores its parameter and
        // returns null.
        if (_browseImageCommand == null) { _browseImageCommand = new GenericCommand(o => {
				HandleBrowseForImage();
				return null;
				}); }
        return _browseImageCommand;
      }
    }
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This code needs to work with many disparate types in order to read and map with the image file and brush editor control abstractions.")]
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Design Decision - Users of this class should not have to worry about specific exceptions, as the most common output is going to be from the IO calls, they would otherwise have had to cater for them in a try block and cater for common mapping issues such as unsupported resources, etc. If the user requires specific exceptions and their details, In future these should be exposed as an array of NotifyArgs instances.")]
    void HandleBrowseForImage() {
      OpenFileDialog dlg = new OpenFileDialog();

      dlg.AddExtension = true;
      dlg.CheckFileExists = true;
      dlg.CheckPathExists = true;
      dlg.Multiselect = false;

      System.Windows.Window host = System.Windows.Window.GetWindow(this);
      // When the editor is hosted in a Popper popup window, closure is suspended while the modal
      // dialog holds focus. Otherwise p is null and the popup steps are skipped.
      Popper.popupWindow p = host as Popper.popupWindow;

      if (p != null) {
        p.SuspendClosure = true;
      }
      try {
        // Only a confirmed choice loads an image. The file is read into a BitmapImage and copied
        // into a WriteableBitmap.
        if (dlg.ShowDialog(host).Value) {
          System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage(
                new Uri(dlg.FileName, UriKind.Absolute)
              );
          System.Windows.Media.Imaging.WriteableBitmap bmp = new System.Windows.Media.Imaging.WriteableBitmap(bitmapImage);

          // This mutates the existing brush rather than replacing it, so no per-kind change
          // callback runs and SelectedBrushChanged is not raised. Anything holding this brush,
          // including SelectedBrush when Image is active, sees the new image.
          SelectedImageBrush.ImageSource = bmp;
        }
      } finally {
        // Runs whether or not a file was chosen or could be read. Activate comes before lifting the
        // suspension so focus is back before closure rules apply again.
        if (p != null) {
          p.Activate();
          p.SuspendClosure = false;
        }
      }
    }
    #endregion
    #endregion

    #region Public Events
    #region SelectedBrushChanged
    /// <summary>
    /// Routed event raised when the SelectedBrush property is changed.
    /// </summary>
    public static readonly RoutedEvent SelectedBrushChangedEvent = EventManager.RegisterRoutedEvent("SelectedBrushChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(BrushEditor));
    /// <summary>
    /// Raised when the SelectedBrush property is changed.
    /// </summary>
    public event RoutedPropertyChangedEventHandler<Brush> SelectedBrushChanged { add { AddHandler(SelectedBrushChangedEvent, value); } remove { RemoveHandler(SelectedBrushChangedEvent, value); } }
    /// <summary>
    /// Invoked when the SelectedBrush property is changed.
    /// </summary>
    protected virtual void OnSelectedBrushChanged(Brush newBrush, Brush oldBrush) {
      // Arguments are built old-first, as the RoutedPropertyChangedEventArgs constructor takes
      // them, even though this method receives the new brush first.
      RoutedPropertyChangedEventArgs<Brush> args = new RoutedPropertyChangedEventArgs<Brush>(oldBrush, newBrush);
      args.RoutedEvent = SelectedBrushChangedEvent;
      args.Source = this;
      RaiseEvent(args);
    }
    #endregion
    #endregion

    #region CTOR
    /// <summary>
    /// Static CTOR.
    /// </summary>
    static BrushEditor() {
      // Points default style lookup at BrushEditor, so its theme template supplies the PART_
      // elements.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(BrushEditor), new FrameworkPropertyMetadata(typeof(BrushEditor)));
    }
    /// <summary>
    /// CTOR.
    /// </summary>
    public BrushEditor() {
      // Each assignment runs its change handler. With the default Solid state, this first one also
      // sets SelectedBrush, and every handler writes the same value back to BrushService.
      SelectedSolidBrush = BrushService.Instance.SelectedSolidBrush;
      SelectedGradientBrush = BrushService.Instance.SelectedGradientBrush;
      SelectedImageBrush = BrushService.Instance.SelectedImageBrush;
      SelectedFavoriteBrush = BrushService.Instance.SelectedFavoriteBrush;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Attempts to select the most applicable editor.
    /// </summary>
    /// <param name="checkFavorites">A flag indicating if favorites should be checked first.</param>
    public void AutoSelectEditor(bool checkFavorites) {
      // Order matters: favorites win when requested, then LinearGradientBrush, then ImageBrush.
      // Null and other brush types fall through to Solid. Changing EditorState then replaces
      // SelectedBrush with that kind's stored brush, so for a favorite the result is
      // SelectedFavoriteBrush, which may be a different object.
      if (checkFavorites && BrushService.Instance.IsFavorite(SelectedBrush)) {
        EditorState = BrushEditorState.Favorites;
      }
      else if (SelectedBrush is LinearGradientBrush) {
        EditorState = BrushEditorState.Gradient;
      }
      else if (SelectedBrush is ImageBrush) {
        EditorState = BrushEditorState.Image;
      }
      else {
        // If the state already equals Solid, no change callback runs and SelectedBrush is left as
        // is. For example, a RadialGradientBrush selected while in Solid stays selected.
        EditorState = BrushEditorState.Solid;
      }
    }
    #endregion

    #region Base Overrides
    /// <summary>
    /// Identifies when a template is applied.
    /// </summary>
    public override void OnApplyTemplate() {
      base.OnApplyTemplate();

      FrameworkElement solidEditor = (FrameworkElement)GetTemplateChild("PART_SolidBrushEditor");
      if (solidEditor != null) {
        solidEditor.DataContext = new vmSolidBrush(this);
        // The TwoWay binding replaces the local value and first copies vm.Brush in, so a null
        // SelectedSolidBrush becomes the view model's white default. Later edits in the part flow
        // back through HandleSelectedSolidBrushChanged.
        SetBinding(SelectedSolidBrushProperty, new Binding("Brush") { Mode = BindingMode.TwoWay, Source = solidEditor.DataContext });
      }
      FrameworkElement gradientEditor = (FrameworkElement)GetTemplateChild("PART_GradientBrushEditor");
      FrameworkElement imageEditor = (FrameworkElement)GetTemplateChild("PART_ImageBrushEditor");
      if (imageEditor != null) {
        imageEditor.DataContext = new vmImageBrush(this);
        // Same pattern as the solid part: a null SelectedImageBrush becomes an empty ImageBrush,
        // which gives the browse command a brush to load into.
        SetBinding(SelectedImageBrushProperty, new Binding("Brush") { Mode = BindingMode.TwoWay, Source = imageEditor.DataContext });
      }
      FrameworkElement favoriteEditor = (FrameworkElement)GetTemplateChild("PART_FavoriteBrushEditor");
    }
    #endregion

    #region vmSolidBrush
    /// <summary>
    /// View model for the solid part; Brush and Color are two views of one value.
    /// </summary>
    public class vmSolidBrush : Prism.Runtime.Base.ObjectModel.BindableObject {

      public BrushEditor BrushEditor { get; private set; }

      private SolidColorBrush _brush;
      /// <summary>
      /// Raises Color as well, because Color is computed from _brush.
      /// </summary>
      public SolidColorBrush Brush { get { return _brush; } set { _brush = value; RaisePropertyChanged("Brush"); RaisePropertyChanged("Color"); } }
      public Color Color {
        get {
          // Transparent stands in for a null brush, so bindings to Color always get a value.
          if (_brush == null) { return Colors.Transparent; }
          return _brush.Color;
        }
        set {
          // A new brush is created instead of changing the old one's Color. The setter notifies,
          // the TwoWay binding pushes the new brush to SelectedSolidBrush, and the previous brush
          // object is left as it was.
          Brush = new SolidColorBrush(value);
        }
      }

      /// <summary>
      /// Built in OnApplyTemplate, so the synchronization context and thread handed to the base are
      /// those of the thread applying the template.
      /// </summary>
      internal vmSolidBrush(BrushEditor host)
        : base(System.Threading.SynchronizationContext.Current, System.Threading.Thread.CurrentThread) {
        BrushEditor = host;
        Brush = host.SelectedSolidBrush;
        // Falls back to white when the host has no solid brush; the binding then writes this brush
        // back to the host.
        if (Brush == null) {
          Brush = new SolidColorBrush(Colors.White);
        }
      }

    }
    #endregion

    #region vmImageBrush
    /// <summary>
    /// Image counterpart of vmSolidBrush, exposing only Brush.
    /// </summary>
    public class vmImageBrush : Prism.Runtime.Base.ObjectModel.BindableObject {

      public BrushEditor BrushEditor { get; private set; }

      private ImageBrush _brush;
      public ImageBrush Brush { get { return _brush; } set { _brush = value; RaisePropertyChanged("Brush"); } }

      internal vmImageBrush(BrushEditor host)
        : base(System.Threading.SynchronizationContext.Current, System.Threading.Thread.CurrentThread) {
        BrushEditor = host;
        Brush = host.SelectedImageBrush;
        // An empty ImageBrush has no ImageSource until the browse command assigns one.
        if (Brush == null) {
          Brush = new ImageBrush();
        }
      }
    }
    #endregion

  }
}
