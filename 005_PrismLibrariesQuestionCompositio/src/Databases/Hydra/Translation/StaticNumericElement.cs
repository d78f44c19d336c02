/*
 * Holds a numeric literal in the Hydra element tree and renders it as text under the en-GB
 * culture. StringValue tries a decimal parse first, then a double parse, and otherwise falls back
 * to the value's own ToString. Clone and ReferencesClone both rebuild the element with copied
 * parameters and tags. They differ in how parameter values are copied, and ReferencesClone also
 * records clones of nodes found in the index.
 */
using System;
using System.Globalization;
using System.Linq;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Graphs;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra.Translation
{
    public sealed class StaticNumericElement : Element, IStaticNumericElement
    {
        /// <summary>
        /// Holds any object. Only the parsing in StringValue decides how it is rendered.
        /// </summary>
        private object val;

        internal StaticNumericElement(object val, string name)
        {
            this.val = val;
            Type = "StaticNumericElement";
            Name = name;
        }

        public object Value
        {
            get
            {
                return val;
            }
            set
            {
                val = value;
            }
        }

        public override string StringValue()
        {
            CultureInfo ci = new CultureInfo("en-GB");
            decimal dResut;
            // TryParse uses the en-GB culture, so whether the value parses does not depend on the
            // thread's culture settings.
            if (decimal.TryParse(Convert.ToString(Value, ci), NumberStyles.Number, ci, out dResut))
            {
                // Decimal keeps trailing zeros and en-GB uses '.' as the decimal point, so a value
                // of 1234.50m converts to "1234.50", parses, and renders as 1234.50.
                return dResut.ToString(ci);
            }

            double result;
            // NumberStyles.Number allows no exponent. A double such as 1e30 converts to "1E+30",
            // fails the decimal parse, and is parsed here, rendering as 1E+30.
            if (double.TryParse(Convert.ToString(Value, ci), NumberStyles.Float | NumberStyles.AllowThousands, ci, out result))
            {
                return result.ToString(ci);
            }            
            // Reached only when the text parses as neither decimal nor double.
            return Value.ToString();
        }

        /// <summary>
        /// Parameter values are deep-copied through ICloneable, while tag values and val are shared
        /// by reference with the original.
        /// </summary>
        public override object Clone()
        {
            StaticNumericElement myClone = new StaticNumericElement(val, Name);
            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(
                    Parameters[i].Name,
                    Parameters[i].Type);
                parameter.Optional = Parameters[i].Optional;
                parameter.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                {
                    parameter.Value = (IElement)((ICloneable)Parameters[i].Value).Clone();
                }
                myClone.Parameters.Add(parameter);
            }

            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tag = new Tag(Tags[i].Name);
                tag.Value = Tags[i].Value;
                myClone.Tags.Add(tag);
            }

            myClone.Name = Name;
            myClone.Expression = Expression;
            myClone.Type = Type;
            myClone.NumberOfParameters = NumberOfParameters;
            myClone.NumberOfTags = NumberOfTags;
            myClone.TypesExplorer = TypesExplorer;
            return myClone;
        }

        /// <summary>
        /// Parameter values are cloned through their own ReferencesClone, passing the same list and
        /// index, so the whole subtree reports its referenced nodes.
        /// </summary>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            StaticNumericElement myClone = new StaticNumericElement(val, Name);
            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(
                    Parameters[i].Name,
                    Parameters[i].Type);
                parameter.Optional = Parameters[i].Optional;
                parameter.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                {
                    parameter.Value = (IElement)Parameters[i].Value.ReferencesClone(referencesList, index);
                }
                myClone.Parameters.Add(parameter);
            }

            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tag = new Tag(Tags[i].Name);
                tag.Value = Tags[i].Value;
                myClone.Tags.Add(tag);
            }

            myClone.Name = Name;
            myClone.Expression = Expression;
            myClone.Type = Type;
            myClone.NumberOfParameters = NumberOfParameters;
            myClone.NumberOfTags = NumberOfTags;
            myClone.TypesExplorer = TypesExplorer;

            //clone node in case it is a reference
            if (index.Contains(this))
            {
                // The index is checked for this original element, but it is the clone that gets
                // added to referencesList.
                referencesList.Add(myClone);
            }
            return myClone;
        }

    }
}
