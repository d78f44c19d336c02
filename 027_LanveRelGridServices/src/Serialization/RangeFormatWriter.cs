/*
 * Writes one IRangeFormat as a RangeFormat element: its key, type, rank, start, end, modifications
 * and spanned flag as attributes, with its Style nested inside through StyleWriter.
 * CollectionWriter calls it for each item, and RangeFormatReader parses the same attribute names
 * back.
 */
using System;
using System.Xml;

using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
	public class RangeFormatWriter : ICollectionItemWriter
	{
		public static string RANGEFORMAT_TAG = "RangeFormat";
		public static string STARTRANGE_TAG = "start";
		public static string ENDRANGE_TAG = "end";
		public static string RANGETYPE_TAG = "rangetype";
		public static string MODIFICATIONS_TAG = "modifications";
        public static string SPANNED_TAG = "isSpanned";

		protected int currentIndex;

		protected bool isNested;

		protected int itemOrder = -1;

		

		public RangeFormatWriter() 
		{
			isNested = true;
		}
		
		/// <summary>
		/// The tag is not used; both overloads write the same output.
		/// </summary>
		public void Serialize(object item, XmlTextWriter xtw, object tag)
		{
			Serialize(item,xtw);
		}

		public void Serialize(object item, XmlTextWriter xtw)
		{
			IRangeFormat irf = item as IRangeFormat;

			xtw.WriteStartElement(RANGEFORMAT_TAG);
			xtw.WriteAttributeString("key", irf.PartialKey);
			// Enum values are written by name so that RangeFormatReader can restore them with
			// Enum.Parse.
			xtw.WriteAttributeString("type", irf.Type.ToString());
			xtw.WriteAttributeString("order", irf.Rank.ToString());
			xtw.WriteAttributeString(STARTRANGE_TAG, irf.Start);
			xtw.WriteAttributeString(ENDRANGE_TAG, irf.End);
			xtw.WriteAttributeString(MODIFICATIONS_TAG, irf.Modifications.ToString());
			xtw.WriteAttributeString(SPANNED_TAG, irf.IsSpanned.ToString());

			StyleWriter sw = new StyleWriter();
			sw.Serialize(irf.Style, xtw);

			xtw.WriteEndElement();
		}

		/// <summary>
		/// Set by CollectionWriter before each item; Serialize does not read it.
		/// </summary>
		public int CurrentIndex
		{
			get{return this.currentIndex;}
			set{this.currentIndex = value;}
		}
	}
}
