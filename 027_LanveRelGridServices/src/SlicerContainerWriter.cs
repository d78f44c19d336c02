/*
 * Writes a slicer container as a Slicers element with one Slicer child per slicer, in container
 * order, each carrying the slicer's UniqueID as its name attribute.
 */
using Prism.Runtime.Common.Serialization;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.GridServices
{
	public class SlicerContainerWriter : AbstractWriter
	{		

		public SlicerContainerWriter(SlicerContainer slicers)
			: base("SSID", slicers)
		{
			this.StartElement = "Slicers";
		}

		protected override void serializeObject(XmlTextWriter xtw)
		{
			SlicerContainer slicers = this.objectToWrite as SlicerContainer;

			for(int i = 0; i < slicers.Count; i++)
			{
				xtw.WriteStartElement("Slicer");
				xtw.WriteAttributeString("name", slicers[i].UniqueID);
				xtw.WriteEndElement();
			}
		}
	}
}
