/*
 * Parses the XML written by ElementWriter back into an element. creatElement fills the reader's
 * Element object from the current XmlTextReader and passes the inner XML of Parameters and Tags to
 * AnalyzeParameters and AnalyzeTags. Each nested parameter value is parsed by a new reader that
 * ReaderFactory picks from the ActualType attribute. Subclasses extend the format by setting
 * SerializeExtentions and overriding AnalyzeExtention.
 */
using System.Xml;
using System.IO;
using System;
using System.Text;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    public class ElementReader
    {
        private XmlTextReader reader;
        private Stream fileStream;
        private string serializeExtentions;
        private IElement element;
        private string readerName;
        private ReaderFactory readerFactory;

        /// <summary>
        /// A null XmlResolver means no external resources are fetched while parsing. With
        /// Significant whitespace handling, the indentation between elements is not returned as
        /// nodes.
        /// </summary>
        public ElementReader(Stream fileStream)
        {
            this.Element=new Element();
            this.fileStream=fileStream;
            this.reader=new XmlTextReader(fileStream);
            this.reader.XmlResolver=null;
            this.reader.WhitespaceHandling=WhitespaceHandling.Significant;
        }

        /// <summary>
        /// Parses an element fragment from a string; there is no stream to close afterwards.
        /// </summary>
        public ElementReader(string xml)
        {
            this.Element=new Element();
            reader=this.InitTextReader(xml);
            this.reader.WhitespaceHandling=WhitespaceHandling.Significant;
        }

        /// <summary>
        /// Swaps in a new stream and reader but keeps the same Element object, so a second call
        /// refills and returns the instance from the first call.
        /// </summary>
        public IElement CreatElement(FileStream fileStream)
        {
            this.fileStream = fileStream;
            this.reader = new XmlTextReader(fileStream);
            this.reader.XmlResolver = null;
            this.reader.WhitespaceHandling = WhitespaceHandling.Significant;
            return this.creatElement();
        }

        public IElement CreatElement(string xml)
        {
            this.reader = this.InitTextReader(xml);
            this.reader.WhitespaceHandling = WhitespaceHandling.Significant;
            return this.creatElement();
        }

        /// <summary>
        /// The checks are separate ifs rather than an else chain because ReadInnerXml leaves the
        /// reader on the node after the element it read. One pass can therefore read UniqueName,
        /// find Expression as the current node and read it too, and so on through Tags and the
        /// extension.
        /// </summary>
        public IElement creatElement()
        {
            IElement rVal = this.Element;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    #region Creation Of Element
                    if (reader.Name.Equals("Element"))
                    {
                        // Attributes are read in the order ElementWriter writes them. A count that
                        // is not an integer makes Convert.ToInt32 throw FormatException.
                        reader.MoveToAttribute("Name");
                        rVal.Name=reader.Value;

                        reader.MoveToAttribute("Type");
                        rVal.Type=reader.Value;

                        reader.MoveToAttribute("NumberOfParameters");
                        rVal.NumberOfParameters=Convert.ToInt32(reader.Value);

                        reader.MoveToAttribute("NumberOfTags");
                        rVal.NumberOfTags=Convert.ToInt32(reader.Value);

                        // Fresh collections discard anything left from an earlier parse into the
                        // same Element.
                        rVal.Parameters=new ParameterCollection(rVal);
                        rVal.Tags=new TagCollection();
                    }

                    #region UniqueName
                    if(reader.Name.Equals("UniqueName"))
                    {
                        rVal.UniqueName=reader.ReadInnerXml();
                    }
                    #endregion UniqueName

                    #region Expression 
                    // ReadInnerXml returns the text still escaped, and only "&lt;" and "&gt;" are
                    // turned back, so other entities such as "&amp;" stay as written. Example: the
                    // stored text "a &lt; b" becomes "a < b".
                    if (reader.Name.Equals("Expression"))
                    {
                        StringBuilder sb=new StringBuilder();
                        sb.Append(reader.ReadInnerXml()); 
                        sb.Replace("&lt;", "<");
                        sb.Replace("&gt;", ">");
                        rVal.Expression=sb.ToString();
                    }
                    #endregion Expression 

                    #region Ordinal
                    if (reader.Name.Equals("Ordinal"))
                    {
                        rVal.Ordinal = Convert.ToInt32(reader.ReadInnerXml());
                    }
                    #endregion Ordinal 

                    #region Parameters
                    if (reader.Name.Equals("Parameters"))
                    {
                        this.AnalyzeParameters(rVal, reader.ReadInnerXml());
                    }
                    #endregion Params

                    #region Tags
                    if (reader.Name.Equals("Tags"))
                    {
                        this.AnalyzeTags(rVal, reader.ReadInnerXml());
                    }
                    #endregion Tags

                    #region Extensions
                    if (reader.Name.Equals(serializeExtentions))
                    {
                        this.AnalyzeExtention(reader.ReadInnerXml());
                    }
                    #endregion Extensions



                    // Any start element not in this list makes the reader read to the end of the
                    // input, which ends parsing. "NumberOfTags" is in the list because, after the
                    // Element attributes are read, the reader still sits on that attribute.
                    if(!(reader.Name.Equals("Element") || reader.Name.Equals("UniqueName")|| reader.Name.Equals("Expression")
                        ||reader.Name.Equals("Ordinal") ||reader.Name.Equals("Parameters")||reader.Name.Equals("Tags")||
                        reader.Name.Equals("NumberOfTags"))
                        )
                    {
                        while(this.reader.Read()){}
                    }

                    #endregion Creation Of Element
                }
            }// end while
            // Only the stream constructors and CreatElement(FileStream) set fileStream.
            if (fileStream != null)
            {
                fileStream.Close();
            }
            return rVal;
        }

        /// <summary>
        /// Parses the inner XML of Tags as a fragment and adds one Tag per start element, taking
        /// its Name attribute and the text of its first child node. Nothing is read when
        /// NumberOfTags is zero, even if tags are present. An empty tag element gets no Value
        /// assigned.
        /// </summary>
        private void AnalyzeTags(IElement element, string paramsXml)
        {
            if (element.NumberOfTags > 0)
            {
                XmlTextReader tagReader = InitTextReader(paramsXml);
                tagReader.WhitespaceHandling = WhitespaceHandling.Significant;
                while (tagReader.Read())
                {
                    if (tagReader.Name.Equals("Tag") && tagReader.NodeType != XmlNodeType.EndElement)
                    {
                        tagReader.MoveToAttribute("Name");
                        string tagName = tagReader.Value;
                        Tag tTag = new Tag(tagName);
                        tagReader.MoveToElement();
                        // MoveToElement goes back from the attribute to the element, so
                        // IsEmptyElement and the Read that follows refer to the element itself.
                        if (!tagReader.IsEmptyElement && tagReader.Read() && tagReader.NodeType != XmlNodeType.EndElement)
                        {
                            tTag.Value = tagReader.Value;
                        }
                        element.Tags.Add(tTag);
                    }
                }// end while                
            }// end if    
        }

        /// <summary>
        /// Adds a Parameter for each Parameter start element, in document order, but only when
        /// NumberOfParameters is above zero. Optional is parsed by Convert.ToBoolean, which accepts
        /// the "True"/"False" that ElementWriter writes. A parameter with a child element gets it
        /// as Value, parsed by the reader ReaderFactory supplies for ActualType; an empty one keeps
        /// a null Value.
        /// </summary>
        private void AnalyzeParameters(IElement element, string paramsXml)
        {
            if (element.NumberOfParameters > 0)
            {
                XmlTextReader paramReader = InitTextReader(paramsXml);                
                paramReader.WhitespaceHandling = WhitespaceHandling.Significant;
                
                while (paramReader.Read())
                {
                    if (paramReader.Name.Equals("Parameter") && paramReader.NodeType != XmlNodeType.EndElement)
                    {
                        paramReader.MoveToAttribute("Name");
                        string paramName = paramReader.Value;
                        paramReader.MoveToAttribute("Type");                                                
                        string paramType = paramReader.Value;

                        paramReader.MoveToAttribute("Optional");
                        string paramOptional = paramReader.Value;                        

                        paramReader.MoveToAttribute("Structure");
                        string paramStructure = paramReader.Value;                        

						paramReader.MoveToAttribute("ActualType");
						string actualType = paramReader.Value;

                        Parameter param = new Parameter(paramName, paramType, paramOptional, paramStructure);                        

                        paramReader.MoveToElement();                        

                        if (!paramReader.IsEmptyElement && paramReader.Read() && paramReader.NodeType != XmlNodeType.EndElement && !paramReader.EOF)
                        {
                            // ReadOuterXml hands the nested reader a complete Element. It leaves
                            // this reader on the Parameter end tag, which the loop skips through
                            // its EndElement check.
                            string xml = paramReader.ReadOuterXml();
							ElementReader aReader =  this.readerFactory.CreateElementReader(actualType);
							IElement e =  aReader.CreatElement(xml);							
                            IElement value = e;                            
                            // Value is assigned before the parameter joins the collection;
                            // Parameter.Value describes what the setter does when an Owner is set.
                            param.Value = value;
                        }                 
                        element.Parameters.Add(param);
                    }
                }                
            }
        }

        /// <summary>
        /// Receives the inner XML of the element named by SerializeExtentions. It does nothing
        /// here, for subclasses to override in step with ElementWriter.SerializeExtention.
        /// </summary>
        public virtual void AnalyzeExtention(string paramsXml)
        {
        }

        /// <summary>
        /// A fragment reader (XmlNodeType.Element context) can parse inner XML that holds several
        /// sibling elements. The namespace manager binds the "Parameters" prefix so that XML using
        /// it can be resolved.
        /// </summary>
        public XmlTextReader InitTextReader(string xml)
        {
            NameTable nt = new NameTable();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
            nsmgr.AddNamespace("Parameters", "prm:sample");
            XmlParserContext context = new XmlParserContext(null, nsmgr,
                null, XmlSpace.None);
            XmlTextReader textReader = new XmlTextReader(xml, XmlNodeType.Element, context);
            textReader.XmlResolver = null;
            return textReader;
        }

        public string SerializeExtentions
        {
            get
            {
                return serializeExtentions;
            }
            set
            {
                serializeExtentions=value;
            }
        }

        #region Element

        /// <summary>
        /// The object that creatElement fills and returns. Each constructor sets it once, and every
        /// parse on this reader reuses it.
        /// </summary>
        public IElement Element
        {
            get
            {
                return this.element;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Element of reader cant be null");
                }
                this.element = value;
            }
        }
        #endregion Element

        public string ReaderName
        {
            get
            {
                return readerName;
            }
            set
            {
                readerName = value;
            }
        }

        /// <summary>
        /// Supplies a reader for each nested parameter value according to its ActualType.
        /// AnalyzeParameters calls it for every parameter that has a value, so it must be set
        /// before such XML is parsed.
        /// </summary>
        public ReaderFactory ReaderFactory
        {
            get
            {
                return readerFactory;
            }
            set
            {
                readerFactory=value;
            }
        }
    }
}
