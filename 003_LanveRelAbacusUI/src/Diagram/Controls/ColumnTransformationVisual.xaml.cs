/*
 * A WPF control that shows one column transformation's expression in a syntax editor and writes
 * edits back to it. Init stores the transformation, makes it the DataContext, loads its expression
 * into the editor and then sets the editor up with the column's table and the column. Update does
 * the same except for that editor setup. Save copies the editor text back into the stored
 * transformation, and does nothing until Init or Update has stored one, which WasInitialized
 * reports.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using ActiproSoftware.SyntaxEditor;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using LanveRel.Abacus.UI.Diagram.Transformations;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.Diagram.Controls
{
    /// <summary>
    /// Interaction logic for ColumnTransformationVisual.xaml
    /// </summary>
    public partial class ColumnTransformationVisual : UserControl
    {
        /// <summary>
        /// Holds the transformation from the last Init or Update call. It stays null until then,
        /// and both _table and Save check for that.
        /// </summary>
        private ColumnTransformation _transformation;

        public ColumnTransformationVisual()
        {
            InitializeComponent();
        }

        public ColumnTransformationVisual(ColumnTransformation transformation)
        {
            InitializeComponent();
            this.Init(transformation);
        }

        #region Properties
        private Table _table
        {
            get
            {
                // Yields null while no transformation is held; otherwise it follows the
                // transformation's column to that column's table.
                return _transformation == null ? null : _transformation.Column.Table;
            }
        }

        public string Expression {
            get {
                return Editor.Text;
            }
        }

        public ScrollBarType EditorScrollBarType
        {
            get { return Editor.ScrollBarType; }
            set { Editor.ScrollBarType = value; }
        }

        public TransformationsSyntaxEditorControl Editor
        {
            get { return _editor; }
        }
    
        public bool WasInitialized {
            get {
                return _transformation != null;
            }
        }

        public void Init(ColumnTransformation transformation) {
            _transformation = transformation;
            this.DataContext = transformation;
            // Init reads transformation.Expression, so it needs a non-null argument.
            Editor.Text = transformation.Expression;

            // This runs after _transformation is assigned because _table reads that field. Update
            // skips this step and only swaps the text and DataContext.
            Editor.Initialize(_table, transformation.Column);
        }

        public void Update(ColumnTransformation transformation)
        {
            _transformation = transformation;
            this.DataContext = transformation;
            Editor.Text = transformation.Expression;
        }

        public void Save() {
            // With no transformation held there is nowhere to write the editor text, so the call
            // is a no-op.
            if (_transformation == null) return;

            _transformation.Expression = Expression;
        }
        #endregion
    }
}
