/*
 * Rebuilds a TextSearchDocument from a TextSearchDoc XML element and exposes the element's parsed
 * attributes to that document. ReadElement first calls DeserializeRequiredValues, which takes the
 * DataSourceDID, opens data deserialization for it, reads the widget values and, when that id is
 * non-empty, the selected-members collection. It then creates the document under the parent page
 * or the environment, applies widget data, reads inputs and theme, and hands this reader to the
 * document. Custom nodes and, optionally, history come last. A finally block clears IsInitializing
 * and ends data deserialization even when reading throws.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.IntelliAppServices.WidgetInput;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.InformationSharing.Serialization
{
	[CLSCompliant(false)]
	public class TextSearchDocumentReader : ElementDocumentReader
	{

		#region Fields

		private WidgetInputs _inputs;
		private Theme _theme;
		/// <summary>
		/// Stays null until DeserializeRequiredValues copies the DataSourceDID attribute into it.
		/// </summary>
		private string _dsdid;

		#endregion

		#region Constructor

		public TextSearchDocumentReader(string ssid, Environment environment, IContext parentDocument)
			: base(ssid, environment, parentDocument)
		{
		}
		public TextSearchDocumentReader(string ssid, Environment environment, IContext parentDocument, bool shouldDeserializeHistory)
			: base(ssid, environment, parentDocument, shouldDeserializeHistory)
		{
		}
		public TextSearchDocumentReader(string ssid, Environment environment)
			: base(ssid, environment)
		{
		}
		#endregion

		#region Internal Property

		/// <summary>
		/// Stays null unless DeserializeRequiredValues found a non-empty DataSourceDID and a
		/// non-empty SelectedMembers element.
		/// </summary>
		internal AssignableDictionary SelectedMembers
		{
			get
			{
				AssignableDictionary value = null;
				if (values.ContainsKey("SelectedMembers"))
				{
					value = values["SelectedMembers"] as AssignableDictionary;
				}
				return value;
			}
		}

		/// <summary>
		/// A numeric ScopeBinding attribute takes precedence. Without it,
		/// IsSelectionAppliedToScopeHierarchy equal to "1" gives AffectsScope and any other value
		/// gives None. With neither attribute, the default is AffectsScope.
		/// </summary>
		internal ScopeBindings ScopeBinding
		{
			get
			{
				if (_atts.ContainsKey("ScopeBinding"))
					return (ScopeBindings)int.Parse(_atts["ScopeBinding"]);


				if (_atts.ContainsKey("IsSelectionAppliedToScopeHierarchy"))
				{
					if (_atts["IsSelectionAppliedToScopeHierarchy"] == "1")
						return ScopeBindings.AffectsScope;
					else
						return ScopeBindings.None;
				}


				return ScopeBindings.AffectsScope;
			}
		}

		/// <summary>
		/// A missing attribute gives false, and only the exact value "1" gives true.
		/// </summary>
		internal Boolean IsInScopeHierarchy
		{
			get
			{
				if (!_atts.ContainsKey("IsInScopeHierarchy")) return false;

				return (_atts["IsInScopeHierarchy"] == "1");

			}
		}

		#endregion

		/// <summary>
		/// These three read _atts with no presence check, unlike ScopeBinding and
		/// IsInScopeHierarchy. SearchType parses the stored integer and casts it to the enum.
		/// </summary>
		internal bool IsFindButtonVisible { get { return _atts["FindVisible"] == "1"; } }

		internal TextSearchType SearchType { get { return (TextSearchType)int.Parse(_atts["SearchType"]); } }

		internal string SearchTerm { get { return _atts["SearchTerm"]; } }

		internal Theme Theme { get { return _theme; } }

		internal WidgetInputs Inputs { get { return _inputs; } }

		/// <summary>
		/// Tooltip is assigned only when the attribute is present, so otherwise the document keeps
		/// its own value.
		/// </summary>
		protected override void SetAttributes(Dictionary<string, string> atts, Prism.Runtime.AES.Documents.IDocument doc)
		{
			base.SetAttributes(atts, doc);
			if (atts.ContainsKey("Tooltip"))
				((TextSearchDocument)doc).Tooltip = atts["Tooltip"];
		}
		public override void ReadElement(XmlTextReader reader)
		{
			TextSearchDocument textSearchDoc = null;

			if (reader.Name.Equals("TextSearchDoc"))
			{
				try
				{
					DeserializeRequiredValues(reader);

					// Construct the text search document
					if (parentDocument == null)
						textSearchDoc = new TextSearchDocument(environment, (string)values["did"]);
					else
						textSearchDoc = new TextSearchDocument((IContext)(parentDocument as PageDocument), (string)values["did"]);
					objectToRead = this.newDocument = textSearchDoc;

					// The document is initializing
					textSearchDoc.IsInitializing = true;

					// Only null is skipped here, so an empty DataSourceDID is still copied to the
					// document.
					if (this._dsdid != null)
					{
						textSearchDoc.DataSourceDID = _dsdid;
					}

					WidgetSerializator.SetWidgetData(values, textSearchDoc);

					// Inputs are read before the theme, the same order TextSearchDocumentWriter
					// writes them after the SelectedMembers element.
					_inputs = WidgetInputs.Deserialize(this.SSID, textSearchDoc, reader);

					_theme = new Theme(this.environment, reader);
					// The reader passes itself so the document can use the values gathered so far;
					// this happens before SetDocumentValues and the custom nodes.
					textSearchDoc.InitFromDeserialization(this);
					SetDocumentValues();

					// Read other values
					DeserializeCustomNodes(reader, textSearchDoc);

					if (this.IsDeserializeHistory)
					{
						// Read History
						this.DeserializeHistory(reader);
					}

					this.ReadAfter(reader, "TextSearchDoc", XmlNodeType.EndElement);
				}
				finally
				{
					// The document may still be null if DeserializeRequiredValues threw before it
					// was created.
					if (textSearchDoc != null)
					{
						textSearchDoc.IsInitializing = false;
					}
					this.EndDataDeserialization();

				}
			}
		}

		protected override void DeserializeRequiredValues(XmlTextReader reader)
		{
			base.DeserializeRequiredValues(reader);
			// The writer stores an empty string when the document has no data source id, and an
			// empty value here means no data source.
			_dsdid = _atts["DataSourceDID"];

			if (!string.IsNullOrEmpty(_dsdid))
			{
				BeginDataDeserialization(_dsdid);
			}

			WidgetSerializator.Deserialize(reader, values);


			if (!string.IsNullOrEmpty(_dsdid))
			{
				DataSourceDocument dataSource = InformationSourceManagerDocument.GetManager().GetDataSource(_dsdid);

                // The SelectedMembers element is read only if it has content: step inside, then
                // read the collection with the source's session and its data source name.
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    AssignableCollectionReader reader2 = new AssignableCollectionReader(dataSource.Parent.UalSession, dataSource.DataSource.Name);
                    values.Add("SelectedMembers", reader2.Read(reader, SerializationContext));
                }
				// Moves past the SelectedMembers element, or past its end after the collection is
				// read.
				reader.Read();
			}
			else
			{
			    // With no data source, a single Read skips the SelectedMembers element without
			    // reading it.
			    reader.Read();
			}
		}
	}
}
