/*
 * Binds a sheet textbox view to a StringTextBoxDocument, using its SelectionPanel.Text as the term
 * that the base view reads, writes and compares with the panel's DefaultReset. An observer on the
 * panel's "Text" property copies each new value into the textbox, so changes made to the panel
 * outside this view still show up. Dispose removes that handler before it hands off to the base
 * disposal.
 */
using System;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	public class StringTextboxView: TextboxViewBase
	{
		/// <summary>
		/// Observer over the document's selection panel; it holds the "Text" handler registration
		/// and is nulled on dispose.
		/// </summary>
		protected InstanceObserver<LanveRel.IntelliAppServices.Data.Panels.TextSelectionPanel> _selectionPanelObserver;

		public StringTextboxView(LanveRel.InformationSharing.Documents.Widgets.StringTextBoxDocument doc, LanveRel.Visualization.Canvas.Canvas canvas): base(doc, canvas)
		{
			// The panel observed is the one the document exposes at construction; a panel swapped
			// in later would not be tracked.
			_selectionPanelObserver = new InstanceObserver<LanveRel.IntelliAppServices.Data.Panels.TextSelectionPanel>(doc.SelectionPanel);
			_selectionPanelObserver.RegisterHandler("Text", new Action<LanveRel.IntelliAppServices.Data.Panels.TextSelectionPanel>(HandleSelectionPanelTextChanged));
		}

		public LanveRel.InformationSharing.Documents.Widgets.StringTextBoxDocument StringTextBoxDocument
		{
			get {
				return (LanveRel.InformationSharing.Documents.Widgets.StringTextBoxDocument)this._doc;
			}
		}

		public override void Dispose()
		{
			// The guard unregisters only on the first Dispose; later calls skip it but still reach
			// base.Dispose.
			if((!this.Disposed))
			{
				this._selectionPanelObserver.UnregisterHandler("Text");
				this._selectionPanelObserver = null;
			}

			base.Dispose();
		}
		

		protected override ElementMenu GetWidgetMenu(LanveRel.InformationSharing.Documents.Widgets.TextBoxDocumentBase doc)
		{
			return new StringTextBoxMenu(this.StringTextBoxDocument);
		}

		protected override string GetDocumentTerm()
		{
			return StringTextBoxDocument.SelectionPanel.Text;
		}

		protected override void ApplyTermToDocument(string term)
		{
			this.StringTextBoxDocument.SelectionPanel.Text = term;
		}

		protected override bool IsDefaultSelection()
		{
			// String equality is by value, so two null texts also count as the default selection.
			return this.StringTextBoxDocument.SelectionPanel.Text == this.StringTextBoxDocument.SelectionPanel.DefaultReset;
		}

		#region === event handlers ===
	
		private void HandleSelectionPanelTextChanged(LanveRel.IntelliAppServices.Data.Panels.TextSelectionPanel panel)
		{
			// Mirrors the panel's current text into the textbox whenever the observed "Text"
			// property changes.
			this._tbox.Text = panel.Text;
		}
		#endregion
	}
}
