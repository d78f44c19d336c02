/*
 * Writes a TextSearchDocument as a TextSearchDoc element. Search settings, scope flags, tooltip
 * and data source id become attributes. Widget data, an empty SelectedMembers element, inputs and
 * theme follow as children, then custom data and optional history. The order matches what
 * TextSearchDocumentReader expects.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;


namespace LanveRel.InformationSharing.Serialization
{
	[CLSCompliant(false)]
	public class TextSearchDocumentWriter : ElementDocumentWriter
	{

		/// <summary>
		/// These names must match the string literals TextSearchDocumentReader looks up in its
		/// attributes.
		/// </summary>
		internal const string _SearchType = "SearchType";
		internal const string _SearchTerm = "SearchTerm";
		internal const string _IsFindButtonVisible = "FindVisible";
		internal const string _DataSourceDID = "DataSourceDID";
		internal const string _SelectedMembers = "SelectedMembers";

		#region ctor
		public TextSearchDocumentWriter(string ssid, TextSearchDocument document)
			: base(ssid, document)
		{
			this.StartElement = "TextSearchDoc";
		}

		public TextSearchDocumentWriter(string ssid, TextSearchDocument document, bool shouldSerializeHistory)
			: base(ssid, document, shouldSerializeHistory)
		{
			this.StartElement = "TextSearchDoc";
		}
		#endregion

		#region Obj Serialization

		protected override void GetAttributes(Dictionary<string, string> attributes)
		{
			base.GetAttributes(attributes);
			
			TextSearchDocument tsd = this.objectToWrite as TextSearchDocument;
			attributes.Add(_SearchType, ((int)tsd.SearchType).ToString());
			attributes.Add(_SearchTerm, tsd.SearchTerm);
			attributes.Add(_IsFindButtonVisible, IobjectTools.GetStringValue(tsd.IsFindButtonVisible));
			// A null id is written as an empty string, so the reader skips data source setup and
			// the member reading.
			attributes.Add(_DataSourceDID, tsd.DataSourceDID != null ? tsd.DataSourceDID : string.Empty);
			// ScopeBinding is always written, so the reader's IsSelectionAppliedToScopeHierarchy
			// fallback only applies to documents that lack it.
			attributes.Add("ScopeBinding", ((int)tsd.ScopeBinding).ToString());
			attributes.Add("IsInScopeHierarchy", tsd.IsInScopeHierarchy ? "1" : "0");
			attributes.Add("Tooltip", tsd.Tooltip);
		}

		protected override void serializeRequiredValues(XmlTextWriter xtw)
		{
			base.serializeRequiredValues(xtw);

			TextSearchDocument tsd = this.objectToWrite as TextSearchDocument;

			//save widget serialization
			WidgetSerializator.Serialize(tsd, xtw);

			//save selected members element
			xtw.WriteStartElement(_SelectedMembers);
			// The element is always written empty, so reading it back leaves SelectedMembers null.
			xtw.WriteEndElement();

			//save Inputs 
			tsd.Inputs.Serialize(SSID, xtw);

			//save theme 
			tsd.Theme.Serialize(xtw);
		}

		protected override void serializeObject(XmlTextWriter xtw)
		{
			// Paired with EndDataSerialization in the finally block, so a failed write still
			// closes the data serialization.
			BeginDataSerialization();
			try
			{
				serializeRequiredValues(xtw);
				SerializeCustomData(xtw);

				if (this.ShouldSerializeHistory)
				{
					serializeHistory(xtw);
				}
			}
			finally
			{
				this.EndDataSerialization();
			}
		}

		#endregion

	}
}
