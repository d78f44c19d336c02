#region usings

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Prism;
using LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Syntax.View.Actipro;
using Prism.Runtime.Base;
using NQuery;

#endregion

namespace LanveRel.Abacus.UI.TableEditor.Syntax.View
{
    /// <summary>
    /// Class to surface a syntax editing control.
    /// </summary>
    /// <remarks>
    /// Custom Control support IDisposabe for ViewModel to Visual connection management;
    /// by wrapping the Linker in and implementing IDisposable.
    /// </remarks>
    public partial class SyntaxEditorVisual 
    {
        #region Fields

        /// <summary>
        /// This is the link between the current view model and the hosted editor. It is kept so it
        /// can be disposed when ViewModel is set back to null.
        /// </summary>
        ActiproLink _linker;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Colored SyntaxEditor ViewModel property.
        /// </summary>
        public vmSyntaxBase ViewModel
        {
            get
            {
                return (vmSyntaxBase)GetValue(ViewModelProperty);
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        /// <summary>
        /// Colored SyntaxEditor ViewModel Actipro DependencyProperty version.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(
                "ViewModel",
                typeof(vmSyntaxBase),
                typeof(SyntaxEditorVisual),
                new PropertyMetadata(null, ViewModel_Changed));

        #endregion

        #region Ctors

        /// <summary>
        /// Construct default.
        /// </summary>
        public SyntaxEditorVisual()
        {
            InitializeComponent();
        }

        #endregion

        #region Members

        #region Type Specific

        /// <summary>
        /// ViewModel ChangedCallback of DependencyProperty.
        /// </summary>
        static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Memory cast.
            var control = This(d);

            // Test.
            if (e.NewValue != null)
            {
                // Each non-null view model gets its own ActiproLink bound to the hosted editor.
                // The property is registered as vmSyntaxBase, so the cast does not yield null
                // here.
                if (control.Linker != null)
                    control.Linker.Dispose();
                control.Linker = new ActiproLink(e.NewValue as vmSyntaxBase, control.syntaxEditorControl.SyntaxEditor);
            }
            else
            {
                // Clear control.
                control.Linker.Dispose();
                control.Linker = null;
            }
        }

        /// <summary>
        /// Memory case expression.
        /// </summary>
        static SyntaxEditorVisual This(DependencyObject d)
        {
            // The callback is registered for SyntaxEditorVisual only, so d is always this type or
            // a derived one, and the result is not null.
            return d as SyntaxEditorVisual;
        }

        /// <value>Actipro.SyntaxEdtor Linker link manager.</value>
        public ActiproLink Linker { get { return this._linker; } set { this._linker = value; } }

        #endregion

        #endregion
    }
}
