using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


using Prism.Runtime.Base.ObjectModel;

namespace Prism.Dravovex.Controls {
  [TemplatePart(Name = "PART_BrushEditor", Type = typeof(BrushEditor))]
  [TemplatePart(Name = "PART_Popper", Type = typeof(Popper))]
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is a major user interface element and has to use the Editor framework.")]
  /// <summary>
  /// A control that allows the user to select a brush.
  /// </summary>
  public class BrushEditorPopper : Control {

    #region Private Fields
    #region Dependency Properties
    /// <summary>
    /// Backing DependencyProperty for the SelectedBrush property.
    /// </summary>
    public static readonly DependencyProperty SelectedBrushProperty =
        DependencyProperty.Register(
          "SelectedBrush",
          typeof(Brush),
          typeof(BrushEditorPopper),
          new PropertyMetadata(null, new PropertyChangedCallback(HandleSelectedBrushChanged))
        );
    #endregion
    #region Commands
    /// <summary>
    /// Backing field for CloseEditorCommand
    /// </summary>
    GenericCommand _closeEditor;
    /// <summary>
    /// Backing field for ApplyEditorChangesCommand
    /// </summary>
    GenericCommand _applyEditorChanges;
    #endregion
    #region Template Children
    /// <summary>
    /// Populated with PART_Popper template child.
    /// </summary>
    Popper _popper;
    /// <summary>
    /// Populated with PART_BrushEditor template child.
    /// </summary>
    BrushEditor _editor;
    #endregion
    #endregion

    #region Public Properties
    #region Dependency Properties
    /// <summary>
    /// Gets or sets the SelectedBrush. This is a DependencyProperty.
    /// </summary>
    public Brush SelectedBrush { get { return (Brush)GetValue(SelectedBrushProperty); } set { SetValue(SelectedBrushProperty, value); } }
    private static void HandleSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
    }
    #endregion
    #region Commands
    /// <summary>
    /// Gets CloseEditorCommand
    /// </summary>
    public GenericCommand CloseEditorCommand {
      get {
        if (_closeEditor == null) { _closeEditor = new GenericCommand(o => {
				// Closing without copying anything back discards all edits made in the editor.
				if (_popper != null) { _popper.IsOpen = false; }
				return null;
				}); }
        return _closeEditor;
      }
    }
    /// <summary>
    /// Gets ApplyEditorChangesCommand
    /// </summary>
    public GenericCommand ApplyEditorChangesCommand {
      get {
        // The editor works on a clone, so edits stay out of SelectedBrush until Apply. Apply hands
        // back another clone, so later editor edits do not leak into the applied brush.
        if (_applyEditorChanges == null) { _applyEditorChanges = new GenericCommand(o => {
				if (_editor != null) {
				  if (_editor.SelectedBrush != null) {
					SelectedBrush = _editor.SelectedBrush.Clone();
				  }
				  else {
					SelectedBrush = null;
				  }
				}
				if (_popper != null) { _popper.IsOpen = false; }
				return null;
				}); }
        return _applyEditorChanges;
      }
    }
    #endregion
    #endregion

    #region Static CTOR
    /// <summary>
    /// Static CTOR.
    /// </summary>
    static BrushEditorPopper() {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(BrushEditorPopper), new FrameworkPropertyMetadata(typeof(BrushEditorPopper)));
    }
    #endregion

    #region Base Overrides
    /// <summary>
    /// Called when a template is applied.
    /// </summary>
    public override void OnApplyTemplate() {
      base.OnApplyTemplate();

      _editor = (BrushEditor)GetTemplateChild("PART_BrushEditor");
      if (_editor != null) {
        // The editor gets a copy so that Close can discard changes. Favorites are checked first so
        // a known favourite opens on the Favorites tab.
        if (SelectedBrush != null) { _editor.SelectedBrush = SelectedBrush.Clone(); }
        else { _editor.SelectedBrush = null; }
        _editor.AutoSelectEditor(true);
      }

      _popper = (Popper)GetTemplateChild("PART_Popper");
      if (_popper != null) {
        // The handler is attached on each template application and never detached.
        _popper.BeforePopup += new BeforePopupHandler(Popper_BeforePopup);
      }
    }


		protected virtual void Popper_BeforePopup(object sender, BeforePopupArgs args) {
			// Anchors the popup 4 units in and 2 units above the bottom edge. For a control 24
			// units high the local point is (4, 22), converted to DPI-aware screen coordinates.
			Point p = new Point(4, ActualHeight - 2);
			args.Location = Prism.Dravovex.Visuals.PointToScreenDpiAware(this, p);
			object pContent = _popper.PopupContent;
		}


		#endregion
  }
}
