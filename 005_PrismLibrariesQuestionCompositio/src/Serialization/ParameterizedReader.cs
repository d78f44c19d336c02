/*
 * Base reader for objects whose named parameters are serialized as assignables. ReadParameters
 * walks the Parameters element and appends each child to the matching parameter's value. It
 * handles Wrapper and Variable children itself and resolves every other element name to a child
 * reader through GetGenericReader. Child readers are created on demand and bound to the session
 * and data source name, which subclasses must set beforehand. They are kept in a per-instance
 * cache keyed by element name, which GetWrapperGenericReader shares.
 */
using System;
using System.Collections;
using System.Xml;

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public abstract partial class ParameterizedReader : GenericReader
	{
        /// <summary>
        /// Holds one reader per element name for the lifetime of this instance; GetGenericReader
        /// and GetWrapperGenericReader both fill and check it, so a Set reader created by either is
        /// reused by the other.
        /// </summary>
        private Hashtable readerCache = new Hashtable();

        #region protected members 

        /// <summary>
        /// Must be set by the subclass before any read; the reader lookups throw
        /// InvalidOperationException while either this or dataSourceName is null.
        /// </summary>
        protected UalSession session;
        protected string dataSourceName;
        
        #endregion

        #region read methods

        private IVariable ReadVariable(SerializationContext context)
        {
            return VariableReader.ReadVariable(xtr, null, null, context);
        }

        /// <summary>
        /// Expects a Wrapper element holding one child element, read by the reader chosen for that
        /// child's name, followed by the closing Wrapper tag.
        /// </summary>
        private IAssignableWrapper ReadWrapper(SerializationContext context)
        {
            xtr.ReadStartElement("Wrapper");

            GenericReader gr = this.GetWrapperGenericReader(xtr.Name);
            if (gr == null)
            {
                throw new InvalidOperationException("Null returned instead of a GenericReader object for node '" + xtr.Name + "'.");
            }
            IAssignableWrapper assignableWrapper = (IAssignableWrapper)gr.Read(xtr, context);

            xtr.ReadEndElement();
            
            return assignableWrapper;
        }

        /// <summary>
        /// Expects the reader on a Parameters element made of Parameter elements with a Name
        /// attribute. Each Parameter holds an Assignables element with a Count attribute and that
        /// many children. Children are appended in document order to the named parameter's value:
        /// Wrapper through AppendWrapper, Variable through the variable reader, and anything else
        /// through the reader GetGenericReader returns.
        /// </summary>
        protected void ReadParameters(IParameterized parameterized, SerializationContext context)
        {
            if (parameterized == null)
            {
                throw new ArgumentNullException("parameterized");
            }

            if (xtr.Name != "Parameters")
            {
                throw new InvalidOperationException("TextReader at node '" + xtr.Name + "' but requested node was 'Parameters'.");
            }

            // An empty Parameters element is read whole by ReadStartElement, leaving no end tag to
            // read.
            if (xtr.IsEmptyElement)
            {
                xtr.ReadStartElement("Parameters");
            }
            else
            {
                xtr.ReadStartElement("Parameters");
                while (xtr.NodeType != XmlNodeType.EndElement)
                {
                    // Name is read before ReadStartElement moves past the Parameter element's
                    // attributes; Count is then taken from the Assignables element.
                    string parameterName = xtr.GetAttribute("Name");
                    
                    xtr.ReadStartElement("Parameter");
                    // Convert.ToInt32 turns a missing Count (null) into 0, and a non-numeric value
                    // throws FormatException.
                    int count = Convert.ToInt32(xtr.GetAttribute("Count"));
                    xtr.ReadStartElement("Assignables");
                    // With Count 0 the Assignables element is expected to be empty and is already
                    // read whole above, so no end tag is read and the parameter name is not
                    // checked. For example, Count="2" with a Variable child and then a Member
                    // child appends two values and then reads the closing Assignables tag.
                    if (count > 0)
                    {
                        // A non-zero count for a name the object does not have throws before any
                        // child is read.
                        if (parameterized.Parameters.Contains(parameterName) == false)
                        {
                            throw new InvalidOperationException("Read failed: IParameterized object does not contain a Parameter named '" + parameterName + "'.");
                        }
                        
                        for (int i = 0; i < count; i++)
                        {
                            if (xtr.Name == "Wrapper")
                            {
                                IAssignableWrapper w = this.ReadWrapper(context);

                                parameterized.Parameters[parameterName].Value.AppendWrapper(w);
                            }
                            else if (xtr.Name == "Variable")
                            {
                                IVariable v = this.ReadVariable(context);
                                
                                parameterized.Parameters[parameterName].Value.Append(v);
                            }
                            else
                            {
                                GenericReader gr = this.GetGenericReader(xtr.Name);
                                if (gr == null)
                                {
                                    throw new InvalidOperationException("Null returned instead of a GenericReader object for node '" + xtr.Name + "'.");
                                }
                                IAssignable a = (IAssignable)gr.Read(xtr, context);
                                
                                parameterized.Parameters[parameterName].Value.Append(a);
                            }
                        }
                        xtr.ReadEndElement();
                    }
                    // Closes the Parameter element.
                    xtr.ReadEndElement();
                }
                xtr.ReadEndElement();
            } 
        }


        #endregion read methods

        #region base overrides

        /// <summary>
        /// Returns the cached reader for nodeName, or builds and caches one for the known element
        /// names. Member, AllMember, EmptyMember and VirtualMember share the MemberReader type, but
        /// each name gets its own cached instance. Unknown names fall through to the base lookup,
        /// whose result is not cached.
        /// </summary>
        protected override GenericReader GetGenericReader(string nodeName)
        {
            if (this.session == null)
            {
                throw new InvalidOperationException("Field 'session' was not initialized. Cannot perform this operation.");
            }

            if (this.dataSourceName == null)
            {
                throw new InvalidOperationException("Field 'dataSourceName' was not initialized. Cannot perform this operation.");
            }
           

            GenericReader gr = null;
            bool addToCache = true;

            if (this.readerCache.ContainsKey(nodeName))
            {
                gr = (GenericReader)this.readerCache[nodeName];
                addToCache = false;
            }
            else
            {
                if (nodeName == "AllLevel")
                {
                    gr = new AllLevelReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "CalculatedMember")
                {
                    gr = new CalculatedMemberReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "Formula")
                {
                    gr = new CalculationFormulaReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "CalendarTimeDimension")
                {
                    gr = new CalendarTimeDimensionReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "Dimension")
                {
                    gr = new DimensionReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "Function")
                {
                    gr = new FunctionReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "CalendarTimeDimension")
                {
                    gr = new CalendarTimeDimensionReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "Level")
                {
                    gr = new LevelReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "MeasuredValue")
                {
                    gr = new MeasuredValueReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "Member" || nodeName == "AllMember" || nodeName == "EmptyMember" || nodeName == "VirtualMember")
                {
                    gr = new MemberReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "Measure")
                {
                    gr = new MeasureReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "CalendarTimeDimension")
                {
                    gr = new CalendarTimeDimensionReader(this.session, this.dataSourceName);
                }
                // View Specific Nodes
                else if (nodeName == "Slicer")
                {
                    gr = new SlicerReader(this.session, this.dataSourceName);
                }
                else if (nodeName == "Set")
                {
                    gr = new SetReader(this.session, this.dataSourceName);
                }
                else if (nodeName == AssignablesPlaceholderWriter.XmlRoot)
                {
                    gr = new AssignablesPlaceholderReader();
                }
                else if (nodeName == "StaticNumber")
                {
                    gr = new StaticNumberReader();
                }
                else if (nodeName == "StaticString")
                {
                    gr = new StaticStringReader();
                }
                else if (nodeName == "StaticBoolean")
                {
                    gr = new StaticBooleanReader();
                }
                else if (nodeName == "Operator")
                {
                    gr = new OperatorReader(this.session, this.dataSourceName);
                }
            }

            if (gr != null)
            {
                // ContextDimension is copied on every call, including cache hits, so a reused
                // reader always sees this reader's current context dimension.
                gr.ContextDimension = this.ContextDimension;
                if (addToCache)
                {
                    this.readerCache.Add(nodeName, gr);
                }
                return gr;
            }
            return base.GetGenericReader(nodeName);
        }

        /// <summary>
        /// Only Set is resolved here for wrapper content; other names go straight to the base class
        /// lookup and skip the list in GetGenericReader.
        /// </summary>
        protected virtual GenericReader GetWrapperGenericReader(string nodeName)
        {
            if (this.session == null)
            {
                throw new InvalidOperationException("Field 'session' was not initialized. Cannot perform this operation.");
            }

            if (this.dataSourceName == null)
            {
                throw new InvalidOperationException("Field 'dataSourceName' was not initialized. Cannot perform this operation.");
            }

            if (this.readerCache.ContainsKey(nodeName))
            {
                return (GenericReader)this.readerCache[nodeName];
            }

            GenericReader gr = null;
            if (nodeName == "Set")
            {
                gr = new SetReader(this.session, this.dataSourceName);
            }
            
            if (gr != null)
            {
                this.readerCache.Add(nodeName, gr);
                return gr;
            }
            return base.GetGenericReader(nodeName);
        }

        #endregion
    }
}
