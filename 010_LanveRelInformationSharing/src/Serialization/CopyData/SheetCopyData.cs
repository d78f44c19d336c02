using System;
using LanveRel.InformationSharing.Documents;
using System.Xml;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Relationships;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.InformationSourceManager.Documents;
using System.Runtime.CompilerServices;
using LanveRel.IntelliAppServices.Collections;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;


namespace LanveRel.InformationSharing.Serialization.CopyData
{
	/// <summary>
	/// Instances of this class are used when copying and pasting sheet elements between pages.
	/// Each elements ID maps are stored.
	/// </summary>
	public class SheetCopyData : PageCopyData
	{
		#region Member 

		private WidgetToWidgetRelationshipCollection _originRelations = null;
		/// <summary>
		/// The root node of the type used to serialize origin relations: <seealso cref="SheetCopyData._originRelations"/>.
		/// </summary>
		internal const string _RelationsNode = "Relations";

		/// <summary>
		/// The root node of the type.
		/// </summary>
		internal const string _XmlRoot = "SheetCopyData";
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a new instance of this object type.
		/// </summary>
		/// <param name="sdoc">The sheet document that identifies 
		/// the page from which the copy data will be extracted.</param>
		public SheetCopyData(SheetDocument sdoc) : base(sdoc)
		{
			// A fresh sheet copy never starts in paste mode.
			this.IsExecutingOnPaste = false;
			_originRelations = new WidgetToWidgetRelationshipCollection();

			for (int i = 0; i < sdoc.Children.Count; i++)
			{
				if (sdoc.Children[i] is ElementDocument)
					this.AddElement(sdoc.Children[i] as ElementDocument);
			}
		}

		/// <summary>
		/// Creates a new instance of this object type.
		/// </summary>
		/// <param name="env">The environment in which the object wil be created.</param>
		/// <param name="originSheetId">The identifier of the origin Sheet.</param>
		public SheetCopyData(Prism.Runtime.AES.Host.Environment env, string originSheetId)
			: base(env, originSheetId)
		{
			this.IsExecutingOnPaste = false;
			_originRelations = new WidgetToWidgetRelationshipCollection();
		}

		/// <summary>
		/// Constructor used for deserialization.
		/// </summary>
		/// <param name="ssid">The identifier of the session in which the document will be deserialized.</param>
		/// <param name="env">The environment in which the operation will be executed.</param>
		/// <param name="xmlreader">The XmlTextReader to be used for the deserialization.</param>
		public SheetCopyData(string ssid, Prism.Runtime.AES.Host.Environment env, XmlTextReader xmlreader)
			: base(ssid, env, xmlreader, _XmlRoot, true)
		{
			// The base class reads the elements first, so the reader is left on the relations
			// section.
			this.IsExecutingOnPaste = false;
			this._originRelations = new WidgetToWidgetRelationshipCollection();

			RelationshipsReader relReader = new RelationshipsReader(ssid);
			relReader.ReadW2WRelations(xmlreader, _originRelations);
		}
		#endregion

		#region Properties

		public bool IsExecutingOnPaste
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets the origin WidgetToWidgetRelations.
		/// </summary>
		internal WidgetToWidgetRelationshipCollection OriginRelations
		{
			get
			{
				return _originRelations;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Serializes the copy data.
		/// </summary>
		/// <param name="ssid">The identifier of the session in which this operation is being executed.</param>
		/// <param name="writer">The XmlTextWriter to use to serialize the copy data.</param>
		public override void Serialize(string ssid, XmlTextWriter writer)
		{
			PrismNullArgumentException.VerifyNotNull(writer, "writer");
			writer.WriteStartElement(_XmlRoot);

			writer.WriteAttributeString(_ElementsCountAtt, this.Elements.Count.ToString());
			writer.WriteAttributeString(_PageIdAtt, this.OriginPageId);

			InformationSourceManagerDocument.SCMap scmap =
				InformationSourceManagerDocument.GetManager().SCMAP;

			for (int i = 0; i < this.Elements.Count; i++)
			{
				// A separate map is opened for each element so that no state carries over from
				// one to the next. The finally block ends the map even when an error is thrown.
				scmap.Begin(ssid);
				try
				{
					HierarchyFactory.GetWriter(ssid, this.Elements[i],
						SerializationMethod.Copy, false, true).Serialize(writer);
				}
				finally
				{
					scmap.End(ssid);
				}
			}

			// Serializes the old relationships
			RelationshipsWriter relationshipWriter = new RelationshipsWriter(ssid);
			relationshipWriter.SerializeW2WRelationships(writer, this.OriginRelations);
			// The root is closed only when no error is thrown; otherwise the element is left
			// open.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Adds an element and ads it to the relationship map if the document is a widget.
		/// </summary>
		/// <param name="doc">The document to add to the map.</param>
		public override void AddElement(ElementDocument doc)
		{
			base.AddElement(doc);

			// Only widgets bring relationships with them; other elements are just added to the
			// lists.
			if (doc is IWidget)
			{
				// Relationships are read from the widget's root IntelliApp, so the element has to
				// be attached to a root.
				IntelliAppManagerDocument intelliapp = doc.Root.IntelliApp;

				for (int i = 0; i < intelliapp.WidgetRelationships.Count; i++)
				{
					IWidget inputWidget = (intelliapp.WidgetRelationships[i]).InputWidget(
						doc.GetEnvironment());

					for (int j = 0; j < intelliapp.WidgetRelationships[i].Outputs.Count; j++)
					{
						// Here we check that the output widget is in the origin relations collection
						if (intelliapp.WidgetRelationships[i].Outputs[j].Key.Equals(doc.DID))
						{
							// One entry is kept per input widget, and each copied output widget is
							// added to that entry's outputs.
							if (!_originRelations.ContainsKey(inputWidget.DID))
							{
								_originRelations.Add(new WidgetToWidgetRelationship(inputWidget.DID));
							}

							_originRelations[inputWidget.DID].Outputs.Add(intelliapp.WidgetRelationships[i].Outputs[j]);
						}
					}
				}
			}
		}
		#endregion
	}
}
