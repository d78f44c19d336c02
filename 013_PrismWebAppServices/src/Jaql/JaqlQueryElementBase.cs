using System;
using System.Linq;
using System.Text;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Web.AppServices.Jaql
{
    using System.Dynamic;
    using System.Globalization;
    using LanveRel.InformationSourceManager.DataFormatting;
    using LanveRel.InformationSourceManager.Dimensions;
    using LanveRel.IntelliAppServices.Data;

    ///<summary>Base class describing jaql query element (measures, slicers)</summary>
    public class JaqlQueryElementBase
    {
        /// <summary>
        /// Built lazily by the Mask getter and then reused; it stays null when no format is set or
        /// the dimension is neither numeric nor time.
        /// </summary>
        Mask _mask;

        ///<summary>Internal constructor</summary>
        ///<param name="jaql">Jaql representation</param>
        ///<param name="ual">Element assignable</param>
        protected JaqlQueryElementBase(obj jaql, IAssignable ual)
        {
            Assignable = ual;
            JaqlElement = jaql;
        }

        ///<summary>Gets element mask</summary>
        public Mask Mask
        {
            get
            {
                // A null result is not cached, so later reads check again; Format and Culture are
                // set after construction by Create, so an early read sees no format.
                if (_mask == null && !string.IsNullOrEmpty(Format))
                {
                    var dim = DataSourceDocument.GetDimensionality(Assignable);
                    if (dim != null)
                    {
                        if (dim.IsNumericDimension())
                            _mask = new NumericMask(Format, Culture);
                        else if(dim.IsTimeDimension())
                            _mask = new DateTimeMask(Format, Culture);
                    }
                }
                return _mask;
            }
        }
        ///<summary>Gets element culture</summary>
        public CultureInfo Culture { get; private set; }

        ///<summary>Gets element  format</summary>
        public string Format { get; private set; }

        ///<summary>Gets the element index</summary>
        public int Index { get; private set; }

        ///<summary>Gets items sorting configuration</summary>
        public SortTypes Sort { get; private set; }

        ///<summary>Gets item's assignable</summary>
        public IAssignable Assignable { get; private set; }

        ///<summary>Gets jaql this element has been generated out of</summary>
        public obj JaqlElement { get; private set; }

        ///<summary>Tries to apply element mask</summary>
        ///<param name="value">Value to mask</param>
        ///<param name="maskedvalue">Masked value</param>
        ///<returns>True if mask was applied otherwise false</returns>
        public bool TryMaskValue(object value, out string maskedvalue)
        {
            // Reset first so callers never see a stale value when false is returned.
            maskedvalue = null;
            var msk = Mask;
            if (msk == null)
                return false;
            maskedvalue = msk.ApplyOn(value);
            return true;
        }

        ///<summary>Generates result value to send to client as json response</summary>
        ///<param name="value">The value generate result from</param>
        ///<returns>New result value</returns>
        public object GenerateResultValue(object value)
        {
            // The result is a dynamic object with "data" holding the raw value and "text" holding
            // either the masked string or the raw value again.
            var rvalue = newd.Activate().value();
            rvalue["data"] = value;

            string maskedValue;
            if (TryMaskValue(value, out maskedValue))
                rvalue["text"] = maskedValue;
            else
                rvalue["text"] = value;

            return rvalue;
        }

        ///<summary>Created query element out of jaql element</summary>
        ///<param name="jaql">Jaql to deserialize from</param>
        ///<param name="index">Column index on which the agregator/slicer definition is bound to</param>
        ///<param name="context">Datasource</param>
        ///<returns>Deserialized ual element</returns>
        public static JaqlQueryElementBase Create(obj jaql, int index, UalContext context)
        {
            // Slicers are checked before members, so an assignable that is both is treated as a
            // slicer; a member is only accepted when its dimensionality is a measure.
            var  ass = UalFactory.GetAssignable(jaql, context);
            JaqlQueryElementBase elem = null;
            if (ass is ISlicer)
                elem = new JaqlSlicerElement(jaql, ass as ISlicer);
            else if (ass is Prism.Libraries.QuestionComposition.Data.IMember && DataSourceDocument.GetDimensionality(ass).IsMeasure())
                elem = new JaqlMeasureElement(jaql, ass as Prism.Libraries.QuestionComposition.Data.IMember);
            else if(ass == null)
                throw new NotImplementedException(string.Format("failed to deserialize assignable. json: {0}", jaql));
            else
                throw new NotImplementedException(string.Format("Unsupported assignable type. json: {0}", jaql));
            

            // Culture, format and sort are read after the element is built because their setters
            // are private to this base class.
            elem.Culture = jaql.Get<CultureInfo>("culture");
            elem.Format = jaql.GetString("format");
            elem.Index = index;

            var sstr = jaql.GetString("sort");
            SortTypes st;
            // An unknown or differently cased sort name is parsed case-insensitively; anything
            // that fails to parse leaves Sort at its default.
            if(!string.IsNullOrEmpty(sstr) && Enum.TryParse(sstr, true, out st))
                elem.Sort = st;

            return elem;
        }
    }

    ///<summary>Describes element's result</summary>
    ///<typeparam name="TUALType">Item's datatype</typeparam>
    public class JaqlQueryElementBase<TUALType> : JaqlQueryElementBase where TUALType : IAssignable
    {
        ///<summary>Internal constructor</summary>
        ///<param name="jaql">Jaql representation</param>
        ///<param name="ual">Element assignable</param>
        protected JaqlQueryElementBase(obj jaql, TUALType ual)
            : base(jaql, ual)
        {
            UalElement = ual;
        }

        ///<summary>Gets ual element</summary>
        public TUALType UalElement { get; private set; }
    }

    ///<summary>Represents measure element in the jaql query</summary>
    public class JaqlMeasureElement : JaqlQueryElementBase<Prism.Libraries.QuestionComposition.Data.IMember>
    {
        ///<summary>Internal constructor</summary>
        ///<param name="jaql">Jaql representation</param>
        ///<param name="ual">Measure member</param>
        public JaqlMeasureElement(obj jaql, Prism.Libraries.QuestionComposition.Data.IMember ual)
            : base(jaql, ual)
        {
        }
    }
    ///<summary>Describes query slicer element</summary>
    public class JaqlSlicerElement : JaqlQueryElementBase<ISlicer>
    {
        ///<summary>Internal constructor</summary>
        ///<param name="jaql">Jaql representation</param>
        ///<param name="ual">Slicer</param>
        public JaqlSlicerElement(obj jaql, Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer ual)
            : base(jaql, ual)
        {
        }
    }
}
