/*
 * Defines a number text box and a text text box, which differ from TextBoxDocumentBase only in the
 * watermark they set and in the selection panel type named by their SelectionPanel attribute.
 * WidgetDocumentV2.InitDataAttributes reads that attribute and creates the panel, and each typed
 * SelectionPanel property casts Data.SelectionPanel back to that type.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Documents.Widgets {
	#region NumericTextBox

	[SelectionPanel(typeof(NumericSelectionPanel))]
	public class NumericTextBoxDocument : TextBoxDocumentBase {
		public NumericTextBoxDocument(string title, IContext parent) : base(title, parent) { WaterMark = "Enter Number"; }
		/// <summary>
		/// Chains to the titled constructor with an empty title, so it gets the watermark from
		/// there without setting it again.
		/// </summary>
		public NumericTextBoxDocument(IContext parent) : this(String.Empty, parent) { }
		public NumericTextBoxDocument(IContext parent, string DID) : base(parent, DID) { WaterMark = "Enter Number"; }
		public NumericTextBoxDocument(Environment env, string DID) : base(env, DID) { WaterMark = "Enter Number"; }

		public NumericSelectionPanel SelectionPanel {
			// Casting to the wrong panel type throws InvalidCastException, so the attribute's
			// panel type must match this cast.
			get { return (NumericSelectionPanel) Data.SelectionPanel; }
		}
	}

	#endregion

	#region StringTextBox

	[SelectionPanel(typeof(TextSelectionPanel))]
	public class StringTextBoxDocument : TextBoxDocumentBase {
		public StringTextBoxDocument(string title, IContext parent) : base(title, parent) { WaterMark = "Enter Text"; }
		public StringTextBoxDocument(IContext parent) : this(String.Empty, parent) { }
		public StringTextBoxDocument(IContext parent, string DID) : base(parent, DID) { WaterMark = "Enter Text"; }
		public StringTextBoxDocument(Environment env, string DID) : base(env, DID) { WaterMark = "Enter Text"; }

		public bool TrimWhiteSpaces {
			// Without a selection panel, reads give false and writes are dropped without raising
			// PropertyChanged.
			get { return SelectionPanel == null ? false : SelectionPanel.TrimWhiteSpaces; }
			set {
				if (SelectionPanel == null) return;
				SelectionPanel.TrimWhiteSpaces = value;
				RaisePropertyChanged("TrimWhiteSpaces");
			}
		}

		public TextSelectionPanel SelectionPanel {
			get { return Data == null ? null : (TextSelectionPanel)Data.SelectionPanel; }
		}

	}

	#endregion

}
