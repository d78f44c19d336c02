using System;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using System.Diagnostics.CodeAnalysis;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Abstract base class. Used by Operator and Function object serialization.
    /// Derived from GenericWriter.
    /// </summary>
    public abstract class ParameterizedWriter : GenericWriter
    {
        internal const string START_ELEMENT         = "Parameters";
        internal const string NODE_PARAMETER        = "Parameter";
        internal const string NODE_WRAPPER          = "Wrapper";
        internal const string NODE_ASSIGNABLES      = "Assignables";
        internal const string NODE_VARIABLE         = "Variable";
        internal const string NODE_ASSIGNABLE       = "Assignable";        
        internal const string ATTR_PARAMETER_NAME   = "Name";
        internal const string ATTR_ASSIGNABLECOUNT  = "Count";


        /// <summary>
        /// Writes an assignable wrapper that is encapsulating an assignable.
        /// </summary>
        /// <param name="wrapper">Assignable wrapper.</param>
        private void WriteWrapper(IAssignableWrapper wrapper, SerializationContext context, SerializationType type)
        {
            // Starting element for the Wrapper.
            this.xtw.WriteStartElement(NODE_WRAPPER);

            // The Wrapper serializes itself.
            wrapper.Serialize(this.xtw, context, type);

            // Ending Node of the Wrapper.
            this.xtw.WriteEndElement();
        }


        /// <summary>
        /// Writes a variable.
        /// </summary>
        /// <param name="variable">Variable to write.</param>
        private void WriteVariable(IVariable variable, SerializationContext context, SerializationType type)
        {
            // Starting element for the Parameter.
            this.xtw.WriteStartElement(NODE_VARIABLE);

            // The Variable itself writes out all of it's values.
            ((ISerializable)variable).Serialize(this.xtw, context, type);

            // Ending Node of the Variable.
            this.xtw.WriteEndElement();
        }


        /// <summary>
        /// Writes every assigned parameter as Parameter &gt; Assignables &gt; values. Throws
        /// ArgumentNullException for a null parameterized; an object with no assigned parameters
        /// still yields an empty Parameters element.
        /// </summary>
        protected void WriteParameters(IParameterized parameterized, SerializationContext context, SerializationType type)
        {
            // Checks.
            if (parameterized == null) throw new ArgumentNullException("parameterized");
            
            // Writing the parameters element.
            this.xtw.WriteStartElement(START_ELEMENT);

            // Writing the parameters.
            for (int i = 0; i < parameterized.Parameters.Count; i++)
            {
                // Parameters that are not assigned are skipped entirely, so a Parameters element
                // can be empty and the reader sees only the assigned names.
                if (parameterized.Parameters[i].IsAssigned)
                {
                    // Starting element for the Parameter.
                    this.xtw.WriteStartElement(NODE_PARAMETER);

                    // Writing out the Parameter's name.
                    this.xtw.WriteAttributeString(ATTR_PARAMETER_NAME, parameterized.Parameters[i].Name);

                    // We'll serialize the ACTUAL assigned values!  It is done in order
                    // to not complicate the wrapper logic.
                    IAssignableEnumerator assignableEnumerator = parameterized.Parameters[i].Value.GetActualValues;

                    // Starting element for the Assignables.
                    this.xtw.WriteStartElement(NODE_ASSIGNABLES);
                    // The count is the number of actual values about to follow, so the reader can
                    // tell how many child entries belong to this parameter.
                    this.xtw.WriteAttributeString(ATTR_ASSIGNABLECOUNT, assignableEnumerator.Count.ToString());
                    
                    for (int j = 0; j < assignableEnumerator.Count; j++)
                    {
                        // The wrapper check comes first: a wrapped value is written through its
                        // wrapper, looked up by the value's UniqueID, rather than as the bare
                        // value.
                        if (parameterized.Parameters[i].Value.IsWrapped(j))
                        {
                            // In order to not have repeated code for the deserializer, that assignment needs to be made BEFORE.  That's the
                            // reason for the wrapper, since assignables can only be created by the Parameterized.Assign...() methods, and the
                            // constructor calls them automatically for the Parameterized(Ienumerable<IAssignable>) constructor.
                            WriteWrapper(parameterized.Parameters[i].Value.Wrappers[assignableEnumerator[j].UniqueID], context, type);

                        }
                        else if (assignableEnumerator[j] is IVariable)
                        {
                            // Variables get their own Variable element around them so they can be
                            // told apart from ordinary serializable operands on read.
                            WriteVariable((IVariable)assignableEnumerator[j], context, type);
                        
                        }
                        else
                        {
                            // These operands can't be wrapped, so no overwrite wrapper serialization is necessary.
                            ((ISerializable)assignableEnumerator[j]).Serialize(this.xtw, context, type);
                        
                        }
                    }

                    // Ending Node of the Assignables.
                    this.xtw.WriteEndElement();

                    // Ending Node of the Parameter.
                    this.xtw.WriteEndElement();
                }
            }


            // Ending Node of the Parameters.
            this.xtw.WriteEndElement();
        }


        #region GenericWriter implementation
        /// <summary>
        /// Returning true lets the base writer go on to WriteContent; this class adds no attributes
        /// of its own.
        /// </summary>
        protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
        {
            return true;
        }

        protected override void WriteContent(object o, SerializationContext context, SerializationType type)
        {
            // The cast throws InvalidCastException if the object does not implement
            // IParameterized.
            IParameterized parameterized = (IParameterized)o;

            this.WriteParameters(parameterized, context, type);
        }
        #endregion


    }


}
