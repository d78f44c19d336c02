/*
 * Reads a RectangleParts element into the Hashtable given at construction. It takes the count from
 * CountOfRects, then visits that many RectanglePart elements. Each one becomes a Rectangle keyed
 * by its pivot grid coordinates as "x,y". Callers read the results from their own Hashtable after
 * ReadElement returns.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;

using Prism.Libraries;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;


namespace LanveRel.GridServices.Serialization
{
	public class PivotPartsReader : AbstractReader
	{
        #region Constants 
        public const string VALUES_TAG = "RectangleParts";
        public const string VALUE_TAG = "RectanglePart";
        #endregion //Constants 

        #region Member Variables
        protected Hashtable values;
        #endregion // Member Variables
        
        #region Constructors 
		public PivotPartsReader(Hashtable values) : base("SSID", values) 
        { 
            // The same Hashtable the caller passed is filled in place, so entries already in it
            // stay and new keys are added beside them.
            this.values = values;
        }
		#endregion // Constructors

        #region AbstractReader Methods 
        public override void ReadElement(XmlTextReader reader) 
        {
            // Precondition: a RectangleParts node must follow, because this loop advances until
            // the name matches and has no other stopping test.
            while (!reader.Name.Equals(PivotPartsReader.VALUES_TAG))
                reader.Read();

            reader.MoveToAttribute("CountOfRects");
            // The number of parts comes only from this attribute, not from counting child
            // elements. int.Parse throws FormatException if the value is not an integer.
            int count = int.Parse(reader.Value);

            for (int i = 0; i < count; ++i)
            {
                // After the previous attribute reads, the reader sits on an attribute whose name
                // differs, so Read always moves on to a new RectanglePart element.
                while(!reader.Name.Equals(PivotPartsReader.VALUE_TAG))
                    reader.Read();

                reader.MoveToAttribute("PivotXLocation");
                int x = int.Parse(reader.Value);

                reader.MoveToAttribute("PivotYLocation");
                int y = int.Parse(reader.Value);

                reader.MoveToAttribute("Top");
                int top = int.Parse(reader.Value);

                reader.MoveToAttribute("Left");
                int left = int.Parse(reader.Value);

                reader.MoveToAttribute("Width");
                int width = int.Parse(reader.Value);

                reader.MoveToAttribute("Height");
                int height = int.Parse(reader.Value);

                // Rectangle takes x, y, width, height, so Left becomes X and Top becomes Y.
                Rectangle rectangle = new Rectangle(left, top, width, height);
                // The key joins the pivot coordinates with a comma. For example, PivotXLocation 2
                // and PivotYLocation 3 give "2,3". Hashtable.Add throws ArgumentException if that
                // key is already present.
                values.Add(x.ToString() + "," + y.ToString(), rectangle);
            }
		}
        #endregion // AbstractReader Methods 
	}
}
