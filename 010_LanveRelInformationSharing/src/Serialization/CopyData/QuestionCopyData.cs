using System;
using System.Collections.Generic;
using LanveRel.InformationSharing.Documents;
using System.Xml;
using LanveRel.InformationSharing.Documents.Slicers;
using System.Runtime.CompilerServices;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;


namespace LanveRel.InformationSharing.Serialization.CopyData
{
	/// <summary>
	/// Instances of this class are used when copying and pasting elements between pages.
	/// </summary>
	public class QuestionCopyData : PageCopyData
	{
		#region Members
		/// <summary>
		/// Identifies the datasource that is associated with the paste request.
		/// </summary>
		private string _dsdid;

		/// <summary>
		/// If there are any linked inputs and if this page is the target of a cut operation
		/// the output/slicer information which is associated with it will be here until a paste occurs.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> _inputmap;

		/// <summary>
		/// The root node of the type.
		/// </summary>
		internal const string _XmlRoot = "QuestionCopyData";

		/// <summary>
		/// The node used to serialize the outputs map: <seealso cref="QuestionCopyData._inputmap"/>.
		/// </summary>
		internal const string _OutputsNode = "Outputs";

		/// <summary>
		/// The node that contains the information about a specific output.
		/// </summary>
		internal const string _OutputNode = "Output";

		/// <summary>
		/// The XML attribute name of the element that contains the output identifier.
		/// </summary>
		internal const string _OutputIdNode = "ID";

		/// <summary>
		/// The node used to serialize the inputs map: <seealso cref="QuestionCopyData._inputmap"/>.
		/// </summary>
		internal const string _InputsNode = "Inputs";

		/// <summary>
		/// The node that contains the information about a page input.
		/// </summary>
		internal const string _InputNode = "Input";

		/// <summary>
		/// The XML attribute name of the attribute that contains the slicer's changed document.
		/// </summary>
		internal const string _InputSlicerDocumentAtt = "InputDocument";

		/// <summary>
		/// The XML attribute name of the attribute that contains the slicer.
		/// </summary>
		internal const string _InputSlicerAtt = "InputSlicer";

		#endregion
		#region Constructors
		/// <summary>
		/// Creates a new instance of this object type.
		/// </summary>
		/// <param name="qdoc">The question document that identifies 
		/// the page from which the copy data will be extracted.</param>
		public QuestionCopyData(QuestionDocument qdoc) : base(qdoc)
		{
			// The data source id is saved so the deserializing side can open the map for it before
			// reading slicers.
			_dsdid = qdoc.DataSourceDID;

			_inputmap = new Dictionary<string, Dictionary<string, string>>();

			// copy slicers to element dictionary for references
			for (int i = 0; i < qdoc.Children.Count; i++)
			{
				// Children that are not elements are skipped, and the overridden AddElement also
				// records the slicer input links.
				if (qdoc.Children[i] is ElementDocument)
					this.AddElement(qdoc.Children[i] as ElementDocument);
			}
		}

		/// <summary>
		/// Creates a new instance of this object type.
		/// </summary>
		/// <param name="env">The environment in which the object wil be created.</param>
		/// <param name="originSheetId">The identifier of the origin Sheet.</param>
		/// <param name="dsdid">The identifier of the data source to use.</param>
		public QuestionCopyData(Prism.Runtime.AES.Host.Environment env,
			string originSheetId, string dsdid)
			: base(env, originSheetId)
		{
			_dsdid = dsdid;
			_inputmap = new Dictionary<string, Dictionary<string, string>>();
		}

		/// <summary>
		/// Constructor used for deserialization.
		/// </summary>
		/// <param name="ssid">The identifier of the session in which the document will be deserialized.</param>
		/// <param name="env">The environment in which the operation will be executed.</param>
		/// <param name="xmlreader">The XmlTextReader to be used for the deserialization.</param>
		public QuestionCopyData(string ssid, Prism.Runtime.AES.Host.Environment env, XmlTextReader xmlreader)
			: base(ssid, env, xmlreader, _XmlRoot, false)
		{
			// If the dsdid attribute is missing or empty, no map is opened, yet the finally block
			// below still calls End.
			_dsdid = xmlreader.GetAttribute("dsdid");

			if (!string.IsNullOrEmpty(_dsdid))
			{
				// Making sure slicers can be registered to datasource.
				InformationSourceManagerDocument.GetManager().SCMAP.Begin(ssid, _dsdid, true, null);
			}

			try
			{
				int count = Int32.Parse(xmlreader.GetAttribute(_ElementsCountAtt));

				// Advance the structure point to the first position.
				xmlreader.Read();

				for (int i = 0; i < count; i++)
				{
					DocumentReader reader = HierarchyFactory.GetReader(ssid,
							xmlreader.Name, null, env, SerializationMethod.Copy);
					// Unlike the base reader, SerializationMethod is not set again and custom
					// metadata is not cleared after each element.
					reader.CreateNewDID = true;

					reader.ReadElement(xmlreader);
					this.AddElement(reader.OriginDID, reader.ObjectToRead as ElementDocument);
				}

				// The Outputs node must come straight after the last element, in the same order
				// that Serialize writes them.
				DeserializationException.VerifyNode(xmlreader, _OutputsNode);
				int inputsCount = Int32.Parse(xmlreader.GetAttribute(_ElementsCountAtt));
				_inputmap = new Dictionary<string, Dictionary<string, string>>(inputsCount);

				xmlreader.Read();
				for (int i = 0; i < inputsCount; i++)
				{
					// The output id is read by position, so the PID attribute has to be the first
					// attribute on each Output node.
					string outputPage = xmlreader.GetAttribute(0);
					xmlreader.Read();

					int outputInputsCount = Int32.Parse(xmlreader.GetAttribute(_ElementsCountAtt));
					bool emptyInputs = xmlreader.IsEmptyElement;
					xmlreader.Read();

					Dictionary<string, string> outputInputs = new Dictionary<string, string>(outputInputsCount);

					for (int j = 0; j < outputInputsCount; j++)
					{
						// Each key is the slicer document id and each value is the slicer id; a
						// duplicate key throws.
						outputInputs.Add(xmlreader.GetAttribute(_InputSlicerDocumentAtt),
										 xmlreader.GetAttribute(_InputSlicerAtt));
						xmlreader.Read();
					}

					_inputmap.Add(outputPage, outputInputs);
					// The two reads step over the Inputs and Output end tags. An empty Inputs
					// element is written as a self-closing tag and has no end tag, so only the
					// Output end tag is stepped over then.
					xmlreader.Read();
					if (!emptyInputs)
						xmlreader.Read();
				}

				// This moves past the Outputs end tag, so the reader stops on the node after the
				// copy data.
				xmlreader.Read();

			}
			finally
			{
				// Ending the serialization map.
				InformationSourceManagerDocument.GetManager().SCMAP.End(ssid);
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the identifier of the selected datasource.
		/// </summary>
		public string DatasourceDid
		{
			get
			{
				return _dsdid;
			}
		}

		/// <summary>
		/// Gets the inputs of the outputs of the cut/pasted page, where:
		/// key of the new map = id of an output;
		/// key of the new map's map = id of the variable on the output;
		/// value of the variable map = id of the slicer on the input.
		/// </summary>
		internal Dictionary<string, Dictionary<string, string>> OriginInputs
		{
			get
			{
				return _inputmap;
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

			// This cast expects the origin page to still be a QuestionDocument in the RDT;
			// otherwise parentDoc is null on the next line.
			LanveRel.InformationSharing.Documents.QuestionDocument parentDoc =
				this.Env.RDT.GetDocument(this.OriginPageId) as LanveRel.InformationSharing.Documents.QuestionDocument;

			DataSourceDocument parentDS = parentDoc.DataSourceDocument;
			if (parentDS != null)
				InformationSourceManagerDocument.GetManager().SCMAP.Begin(ssid, parentDS.DID, true, null);

			try
			{
				// Only slicer elements are written, so Count records only the slicer elements.
				int slicerCount = 0;
				for (int i = 0; i < this.Elements.Count; i++)
				{
					if (this.Elements[i] is SlicerDocument)
						slicerCount++;
				}

				writer.WriteStartElement(QuestionCopyData._XmlRoot);
				writer.WriteAttributeString("dsdid", this.DatasourceDid);
				writer.WriteAttributeString(QuestionCopyData._ElementsCountAtt, slicerCount.ToString());
				writer.WriteAttributeString(QuestionCopyData._PageIdAtt, this.OriginPageId);

				// serialize the slicers to element section first for references
				for (int i = 0; i < this.Elements.Count; i++)
				{
					if (this.Elements[i] is SlicerDocument)
					{
						SlicerDocumentWriter srlzr = new SlicerDocumentWriter(
							ssid,
							this.Elements[i] as SlicerDocument);

						// Not serialize the history
						srlzr.ShouldSerializeHistory = false;
						// We have to serialize the slicer
						srlzr.ForceSlicerSerialization = true;
						srlzr.SerializationType = Libraries.QuestionComposition.Serialization.SerializationType.Normal;

						srlzr.Serialize(writer);
					}
				}
				
				// Outputs to inputs map.
				writer.WriteStartElement(QuestionCopyData._OutputsNode);
				// The count goes before the children so the reader can size the dictionary and
				// loop a fixed number of times.
				writer.WriteAttributeString(QuestionCopyData._ElementsCountAtt, this.OriginInputs.Count.ToString());

				foreach (KeyValuePair<string, Dictionary<string, string>> output in this.OriginInputs)
				{
					writer.WriteStartElement(QuestionCopyData._OutputNode);
					writer.WriteAttributeString(QuestionCopyData._PageIdAtt, output.Key);

					writer.WriteStartElement(QuestionCopyData._InputsNode);
					writer.WriteAttributeString(QuestionCopyData._ElementsCountAtt, output.Value.Count.ToString());

					foreach (KeyValuePair<string, string> input in output.Value)
					{
						writer.WriteStartElement(QuestionCopyData._InputNode);
						writer.WriteAttributeString(QuestionCopyData._InputSlicerDocumentAtt, input.Key);
						writer.WriteAttributeString(QuestionCopyData._InputSlicerAtt, input.Value);
						writer.WriteEndElement();
					}

					writer.WriteEndElement();
					writer.WriteEndElement();
				}

				writer.WriteEndElement();

			}
			finally
			{
				// Ending the serialization map.
				InformationSourceManagerDocument.GetManager().SCMAP.End(ssid);
			}

			// The root is closed after the map has ended, outside the try block.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Adds an element and ads it to the input map if the document is a slicer.
		/// </summary>
		/// <param name="doc">The document to add to the map.</param>
		public override void AddElement(ElementDocument doc)
		{
			base.AddElement(doc);

			if (doc is SlicerDocument)
			{
				// The input lookups below use the slicer's parent question, so the slicer must
				// already be attached to a parent.
				QuestionDocument parent = doc.Parent as QuestionDocument;
				ISlicer slicer = (doc as SlicerDocument).Slicer;
				if (slicer.InputParameter != null && slicer.InputParameter.IsAssigned)
				{
					// Dictionary.Add throws if the same slicer is added twice.
					_inputmap.Add(doc.DID, new Dictionary<string, string>());
					for (int i = 0; i < slicer.InputParameter.Value.Count; i++)
					{
						// The key is the document id of the source slicer found by unique id, and
						// the value is that unique id.
						_inputmap[doc.DID].Add(parent.GetSlicer(slicer.InputParameter.Value[i].UniqueID).DID,
							slicer.InputParameter.Value[i].UniqueID);
					}
				}
			}
		}
		#endregion
	}
}
