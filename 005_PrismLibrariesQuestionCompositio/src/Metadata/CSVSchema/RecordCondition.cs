using System;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{

    #region RecordConditionType
    /// <summary>
    /// Specific information on the condition 
    /// </summary>	
    public class RecordCondition
    {
        //# Private fields
        private RecordConditionType RecordConditionType;
        /// <summary>
        /// Written and read under the lower-case attribute name "selector".
        /// </summary>
        private String selector;

        /// <summary>
        /// get or sets the selector
        /// </summary>
        public String Selector
        {
            get { return selector; }
            set { selector = value; }
        }


        /// <summary>
        /// Initializes an instance of the RecordCondition class.
        /// </summary>	
        /// <param name="RecordConditionType">type of the condition</param>
        /// <param name="selector">conditionn</param>	
        public RecordCondition(RecordConditionType RecordConditionType, String selector)
        {
            this.RecordConditionType = RecordConditionType;
            this.selector = selector;
        }

        /// <summary>
        /// Initializes an instance of the RecordCondition class.
        /// </summary>	
        /// <param name="root">Xml that holds the condition information</param>	
        public RecordCondition(XElement root)
        {
            // Throws like LoadXml does when the element is null or is not named RecordCondition.
            LoadXml(root);
        }

        /// <summary>
        /// gets or sets a condition type associated 
        /// </summary>
        public RecordConditionType FieldConditionType
        {
            get
            {
                return this.RecordConditionType;
            }
            set
            {
                this.RecordConditionType = value;
            }
        }

        /// <summary>
        /// Clones the specific record condition
        /// </summary>
        /// <returns> A RecordCondition object that holds the specific condition definition </returns>
        public RecordCondition Clone()
        {
            // Strings are immutable, so sharing the selector reference keeps the clone
            // independent.
            RecordCondition toReturn = new RecordCondition(this.RecordConditionType, selector);
            return toReturn;
        }

        /// <summary>
        /// Load an RecordCondition
        /// </summary>
        ///	<param name="root">The XML containing the condition defintion.</param>	
        public void LoadXml(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");
            // Only the local name is compared, so an element in any XML namespace is accepted.
            if (root.Name.LocalName != "RecordCondition")
            {
                throw DeserializationException.Generate(root.Name.LocalName, "RecordCondition");
            }

            // The type is stored as the enum member name, not its number. Enum.Parse throws if the
            // attribute is missing or holds an unknown name.
            this.RecordConditionType = (RecordConditionType)Enum.Parse(typeof(RecordConditionType), root.Attribute("RecordConditionType").Value);
            // Throws a NullReferenceException if the selector attribute is absent.
            Selector = root.Attribute("selector").Value;

        }

        /// <summary>
        /// Returns the xml that defines the record condition 
        /// </summary>	
        public XElement GetXml()
        {
            XElement root = new XElement("RecordCondition");
            // Writes the enum name so that LoadXml can read it back with Enum.Parse.
            root.Add(new XAttribute("RecordConditionType", FieldConditionType.ToString()));
            root.Add(new XAttribute("selector", Selector));
            return root;
        }

        #endregion
    }
}
