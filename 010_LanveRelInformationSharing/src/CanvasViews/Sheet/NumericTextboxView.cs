/*
 * Numeric form of the text box widget view. It switches the embedded text box to number input,
 * uses NumericTextBoxMenu as its context menu, and converts text to and from the SelectionPanel's
 * Number. An observer on the panel's "Number" property rewrites the text box whenever the number
 * changes. IsDefaultSelection compares Number with DefaultReset, which decides whether the base
 * view loads the clear-selection button.
 */
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Drawing;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class NumericTextboxView : TextboxViewBase
    {
        protected InstanceObserver<NumericSelectionPanel> _selectionPanelObserver;

        public NumericTextboxView(NumericTextBoxDocument doc, Canvas canvas) : base(doc, canvas)
        {
            _selectionPanelObserver = new InstanceObserver<NumericSelectionPanel>(doc.SelectionPanel);
            // Any change to Number, from this view or elsewhere, goes through
            // HandleSelectionPanelNumberChanged and refreshes the shown text.
            _selectionPanelObserver.RegisterHandler("Number", HandleSelectionPanelNumberChanged);
        }

        public override void Dispose()
        {
            if (!Disposed)
            {
                // The handler is unregistered before the observer is dropped, and the Disposed
                // guard keeps a second Dispose call from doing it again.
                _selectionPanelObserver.UnregisterHandler("Number");
                _selectionPanelObserver = null;
            }
            base.Dispose();
        }

        public NumericTextBoxDocument NumericTextBoxDocument
        {
            get
            {
                return _doc as NumericTextBoxDocument;
            }
        }

        protected override ElementMenu GetWidgetMenu(TextBoxDocumentBase doc)
        {
            return new NumericTextBoxMenu(doc as NumericTextBoxDocument);
        }

        protected override void InitTextbox(SITextBox textBox)
        {
            textBox.Type = TextBoxType.Number;
        }

        protected override string GetDocumentTerm()
        {
            return NumericTextBoxDocument.SelectionPanel.Number.ToString();
        }

        protected override void ApplyTermToDocument(string term)
        {
            double dNumber;
            // When the text does not parse, double.TryParse leaves dNumber at 0, so that text
            // stores 0. Surrounding spaces are trimmed first, so " 7 " stores 7.
            double.TryParse(term.Trim(), out dNumber);
            NumericTextBoxDocument.SelectionPanel.Number = dNumber;
            // The text box is rewritten from the stored Number, so it shows the number's ToString
            // form rather than the raw typed text.
            _tbox.Text = NumericTextBoxDocument.SelectionPanel.Number.ToString();
        }

        protected override bool IsDefaultSelection()
        {
            // This is an exact double comparison: the value counts as default only when Number
            // equals DefaultReset bit for bit.
            return NumericTextBoxDocument.SelectionPanel.Number == NumericTextBoxDocument.SelectionPanel.DefaultReset;
        }

        void HandleSelectionPanelNumberChanged(NumericSelectionPanel panel)
        {
            _tbox.Text = NumericTextBoxDocument.SelectionPanel.Number.ToString();
        }
    }
}
