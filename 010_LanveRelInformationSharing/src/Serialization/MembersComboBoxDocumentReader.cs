/*
 * Rebuilds a members combo box document from a ComboBoxDocument element. DeserializeRequiredValues
 * reads ComboType, an optional data source id, widget data and, when a source is named, the saved
 * member selection into the values table. ReadElement then creates the document and reads the
 * widget inputs. It applies everything through SetDocumentValues, then reads the theme, custom
 * nodes and history. The finally block clears IsInitializing and calls EndDataDeserialization even
 * if reading throws.
 */
using System;
using System.Xml;

using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.IntelliAppServices.WidgetInput;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.ValueMasks;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Serialization
{
	public class MembersComboBoxDocumentReader : ElementDocumentReader
	{
		/// <summary>
		/// These two fields are filled in ReadElement and handed to InitFromDeserialization by
		/// SetDocumentValues.
		/// </summary>
		private WidgetInputs _inputs;
        private AssignableDictionary _currentSelection;
        
		#region Constructors
		public MembersComboBoxDocumentReader(string ssid, Runtime.AES.Host.Environment environment, IContext parentDocument) : base(ssid, environment, parentDocument)
		{
		}

		public MembersComboBoxDocumentReader(string ssid, Runtime.AES.Host.Environment environment, IContext parentDocument, bool shouldDeserializeHistory) : base(ssid, environment, parentDocument, shouldDeserializeHistory)
		{
		}

		public MembersComboBoxDocumentReader(string ssid, Runtime.AES.Host.Environment environment): base(ssid, environment)
		{
		}
		#endregion Constructors

		/// <summary>
		/// IsDropdownArrowVisible defaults to 1 by being written into the attribute table before
		/// use. AllowDrill and ShowTotal are read without a presence check.
		/// </summary>
		protected override void SetAttributes(System.Collections.Generic.Dictionary<string, string> atts, IDocument doc)
		{
			base.SetAttributes(atts, doc);

			if (!atts.ContainsKey("IsDropdownArrowVisible"))
			{
				atts["IsDropdownArrowVisible"] = "1";
			}

			MembersComboBoxDocument members = (doc as MembersComboBoxDocument);

			members.AllowDrill = IobjectTools.GetBoolValue(atts["AllowDrill"]);
			members.ShowTotal = IobjectTools.GetBoolValue(atts["ShowTotal"]);
			members.IsDropdownArrowVisible = IobjectTools.GetBoolValue(atts["IsDropdownArrowVisible"]);

			members.UpdateAutoSelectionType((AutoSelectionType)Int32.Parse(_atts["AutoSelectionType"]), false);

			if (atts.ContainsKey("IsInScopeHierarchy"))
			{
				members.IsInScopeHierarchy = (atts["IsInScopeHierarchy"] == "1");
			}

			if (atts.ContainsKey("IsSelectionAppliedToScopeHierarchy"))
			{
				members.ScopeBinding = atts["IsSelectionAppliedToScopeHierarchy"] == "1" ? ScopeBindings.AffectsScope : ScopeBindings.None;
			}

			// Applied after the older attribute, so ScopeBinding wins when both are present.
			if (atts.ContainsKey("ScopeBinding"))
			{
				members.ScopeBinding = (ScopeBindings)Int32.Parse(atts["ScopeBinding"]);
			}

			if (atts.ContainsKey("SearchType"))
			{
                members.SearchType = (TextSearchType)Int32.Parse(atts["SearchType"]);
			}		

			if (atts.ContainsKey("tooltip"))
			{
				members.Tooltip = atts["tooltip"];
			}
		}
		
		#region Serialization

		public override void ReadElement(XmlTextReader reader)
		{
			MembersComboBoxDocument document = null;
			
			if (reader.Name.Equals("ComboBoxDocument"))
			{
				try
				{
					DeserializeRequiredValues(reader);

					// Without a parent, the document is created at the environment level;
					// otherwise the parent is used as a page document.
					if (parentDocument == null)
					{
						document = new MembersComboBoxDocument(environment, (string)values["did"]);
					}
					else
					{
						document = new MembersComboBoxDocument(parentDocument as PageDocument, (string)values["did"]);
					}

					this.objectToRead = newDocument = document;
					document.IsInitializing = true;

					if (values.ContainsKey("DataSourceDID"))
					{
						document.DataSourceDID = (string)values["DataSourceDID"];
					}

					WidgetSerializator.SetWidgetData(values, document);

					// The widget inputs are read at the reader's current position, after the
					// widget data, and are kept for SetDocumentValues.
					_inputs = WidgetInputs.Deserialize(SSID, objectToRead as IWidget, reader);

					if (values.ContainsKey("SelectedMembers"))
					{
						_currentSelection = values["SelectedMembers"] as AssignableDictionary;
					}
					
					// This call must follow the inputs and selection above, because
					// InitFromDeserialization consumes them.
					SetDocumentValues();

					if (reader.Name.Equals("Theme"))
					{
						document.Theme = new Prism.Runtime.AES.IntelliTheme.Theme(environment, reader);
						document.Theme.Host = document;
					}
					else
					{
						// When there is no Theme element, the document gets a theme built for
						// itself.
						document.Theme = new Prism.Runtime.AES.IntelliTheme.Theme(document);
					}

					DeserializeCustomNodes(reader, objectToRead as MembersComboBoxDocument);

					if (IsDeserializeHistory)
					{
						DeserializeHistory(reader);
					}

					ReadAfter(reader, "ComboBoxDocument", XmlNodeType.EndElement);
				}
				finally
				{
					if (document != null)
					{
						document.IsInitializing = false;
					}

					EndDataDeserialization();
				}
			}
		}

		protected override void SetDocumentValues()
		{
			base.SetDocumentValues();
			MembersComboBoxDocument members = objectToRead as MembersComboBoxDocument;
			
			if (values.ContainsKey("DataSourceDID"))
			{
				members.DataSourceDID = (string)values["DataSourceDID"];
			}

			// ComboType is read without a presence check, so that element must be present.
			members.ComboType = (ComboType)values["ComboType"];
			// TotalSelected counts as true only when its value is 1.
			members.InitFromDeserialization(_inputs, _currentSelection, (_atts["TotalSelected"] == "1"));
		}

		protected override void DeserializeRequiredValues(XmlTextReader reader)
		{
			base.DeserializeRequiredValues(reader);

			// Three reads move onto the text, past the end tag, and onto the next element.
			if (reader.Name.Equals("ComboType"))
			{
				reader.Read();
				values.Add("ComboType", int.Parse(reader.Value));
				reader.Read();
				reader.Read();
			}
			
			string dsdid = null;

			// An empty DataSourceDID leaves dsdid null. No data deserialization is begun for it,
			// and the selection block below is stepped over.
			if (reader.Name.Equals("DataSourceDID") && !reader.IsEmptyElement)
			{
				reader.Read();

				if (!(reader.Value.Equals(string.Empty)))
				{
					dsdid = reader.Value;
					BeginDataDeserialization(dsdid);
					values.Add("DataSourceDID", dsdid);
				}

				reader.Read();
			}

			reader.Read();
			WidgetSerializator.Deserialize(reader, values);

			// With a data source, SelectedMembers is read by a collection reader bound to that
			// source's session and name. The read that follows moves past the selection element in
			// either branch.
			if (dsdid != null)
			{
				DataSourceDocument document = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);

				//if the Widget data (previous user selections) was not serialized, 
				//The SelectedMembers node will be empty element.
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					AssignableCollectionReader collectionReader = new AssignableCollectionReader(document.Parent.UalSession, document.DataSource.Name);
					values.Add("SelectedMembers", collectionReader.Read(reader, SerializationContext));
				}

				reader.Read();
			}
			else
			{
				reader.Read();
			}

		}
		#endregion Serialization
	}
}
