using System;
using System.ComponentModel;
using ActiproSoftware.SyntaxEditor;
using LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.View.Actipro
{
    /// <summary>
    /// Links a syntax view model to the hosted Actipro editor (SyntaxEditorVisual): the editor shows
    /// the view model's Expression, text typed in the editor is written back to Expression, and a
    /// new Expression set on the view model is shown in the editor. Dispose ends the link.
    /// </summary>
    public class ActiproLink : IDisposable
    {
        private readonly vmSyntaxBase _vm;
        private readonly SyntaxEditor _editor;
        private bool _updating;

        public ActiproLink(vmSyntaxBase vm, SyntaxEditor editor)
        {
            _vm = vm;
            _editor = editor;
            if (_vm == null || _editor == null)
                return;

            _editor.Document.Text = _vm.Expression ?? string.Empty;
            _editor.Document.TextChanged += Document_TextChanged;
            ((INotifyPropertyChanged)_vm).PropertyChanged += Vm_PropertyChanged;
        }

        private void Document_TextChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            _updating = true;
            try { _vm.Expression = _editor.Document.Text; }
            finally { _updating = false; }
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_updating || e.PropertyName != "Expression") return;
            _updating = true;
            try { _editor.Document.Text = _vm.Expression ?? string.Empty; }
            finally { _updating = false; }
        }

        public void Dispose()
        {
            if (_vm == null || _editor == null)
                return;
            _editor.Document.TextChanged -= Document_TextChanged;
            ((INotifyPropertyChanged)_vm).PropertyChanged -= Vm_PropertyChanged;
        }
    }
}
