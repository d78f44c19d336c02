#region usings

using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.Base;
using NQuery;
using Prism;
using Color=System.Drawing.Color;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using Message = System.Windows.Forms.Message;
using Keys = System.Windows.Forms.Keys;

using ActiproSoftware;
using ActiproSoftware.Drawing;
using ActiproSoftware.SyntaxEditor;

#endregion

namespace LanveRel.Abacus.UI.TableEditor.Syntax.View
{
    /// <summary>
    /// Surface a SyntaxEditor control.
    /// </summary>
    /// <remarks>
    /// Provide a standard document wrapper, with
    /// common control properties as defualt, for
    /// SyntaxEditor.
    /// </remarks>
    public partial class SyntaxEditorControl : UserControl
    {
        #region Ctors

        /// <summary>
        /// Construct default.
        /// </summary>
        public SyntaxEditorControl()
        {
            // Call the designer generated code.
            InitializeComponent();

            // Set up defaults.
            this.BackColor = Color.White;

            // Set the border style after being created.
            this.BorderStyle = BorderStyle.None;
            // The renderer is replaced after InitializeComponent so its border can be set to none
            // with a transparent colour. Together with BorderStyle.None on the host, this leaves
            // no frame around the editor.
            this.syntaxEditor.Renderer = new VisualStudio2005SyntaxEditorRenderer() { Border = new SimpleBorder(SimpleBorderStyle.None, System.Drawing.Color.Transparent) };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get the SyntaxEditor reference.
        /// </summary>
        /// <value>
        /// Reference to SyntaxEditor.
        /// </value>
        public SyntaxEditor SyntaxEditor
        {
            // Returns the designer-created editor, so the WPF visual can pass it to ActiproLink.
            // The field is assigned only in InitializeComponent.
            get
            {
                return this.syntaxEditor;
            }
        }

        #endregion
    }
}
