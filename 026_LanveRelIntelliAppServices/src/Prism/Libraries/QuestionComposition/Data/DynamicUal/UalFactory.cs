/*
 * Turns dynamic UAL definitions, either single obj values or arr lists, into IAssignable objects.
 * GetAssignable settles each definition's kind, dimension or measure, from an explicit "type" or
 * by inference. It pushes the definition's dim, culture and format onto the UalContext and builds
 * it through UalSlicerFactory or UalMeasureFactory. It then pops the same values and applies any
 * "title" as the caption. Raw non-obj values are accepted only inside a context that already
 * expects dimension members and holds a dimension.
 */
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Tools;
using System;
using System.Dynamic;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;
using System.Collections;

namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{

    /// <summary>
    /// a direct query object.
    /// type can be any of the following: numeric, finance, geospatial, text, datetime.
    /// it cannot be any element in the hierarchy. a parent hierarchy are only set, and cannot be used as a value, until it is fully instantiated.
    /// </summary>
    public static class UalFactory
    {


        /// <summary>
        /// Infers the kind of a definition that has no "type", with checks in order. A non-obj
        /// value is a list of dimension members, and an "agg" property means a measure. An expected
        /// dimension type on the context makes it a dimension with the slicer type derived by
        /// UalSlicerFactory. With no expected type, a derivable slicer type also makes it a
        /// dimension. Otherwise "formula" means a measure, and anything else is a dimension.
        /// </summary>
        private static bool TryDeriveType(object lmnt, UalContext context, out types type, out filtertypes filtertype)
        {
            type = types.unknown;
            filtertype = filtertypes.unknown;

            if (lmnt == null)
                return false;


            obj o = lmnt as obj;

            if (o == null)//are not objects, are members
            {
                filtertype = filtertypes.members;
                type = types.dimension;
                return true;
            }


            if (o.HasProperty("agg"))
            {
                type = types.measure;
                return true;
            }


            //resolve by expected type
            type = context.TryGetExpectedUalType();
            if (type == types.dimension)
            {
                filtertype = UalSlicerFactory.DeriveSlicerType(o, context, filtertypes.unknown);
                return true;
            }
            else if (type == types.unknown)
            {
                if ((filtertype = UalSlicerFactory.DeriveSlicerType(o, context, filtertypes.unknown)) != filtertypes.unknown)
                {//set a dimension type, if there's no expected type but the filter type was resolved relative to a dimension.
                    type = types.dimension;
                    return true;
                }
            }



            if (o.HasProperty("formula"))
            {
                type = types.measure;
            }
            else
            {
                type = types.dimension;
                filtertype = filtertypes.unknown;
            }

            // type is always measure or dimension here, so only a null element yields false.
            return type != types.unknown;

        }

        /// <summary>
        /// An explicit "type" is parsed ignoring case, e.g. "Measure" gives measure, and then no
        /// filter type is derived. Without one, the type is inferred. An unknown result throws
        /// ArgumentException.
        /// </summary>
        private static types ResolveTypeDefinitions(obj adef, UalContext context, out filtertypes filtertype)
        {

            types at = types.unknown;
            filtertype = filtertypes.unknown;
            string type = adef.Get<string>("type");
            if (!string.IsNullOrEmpty(type))
            {
                if (!Enum.TryParse<types>(type, true, out at))
                    at = types.unknown;
            }
            else
            {
                TryDeriveType(adef, context, out at, out filtertype);
            }


            if (at == types.unknown)
            {
                throw new ArgumentException(string.Format("the type, {0}, is not ual compliant.", type));
            }

            return at;


        }

        /// <summary>
        /// gets assignables from dynamic.
        /// </summary>
        /// <param name="enumerable">a direct query object, or an array of direct query objects</param>
        /// <param name="context">always retrieved from a dsd</param>
        /// <returns></returns>
        public static IEnumerable<IAssignable> GetAssignables(object enumerable, UalContext context)
        {
            PrismNullArgumentException.VerifyNotNull(enumerable, "enumerable");
            PrismNullArgumentException.VerifyNotNull(context, "context");

            List<IAssignable> lst = new List<IAssignable>();

            // Only an arr is split into items; any other value, even another collection, is
            // converted as one definition.
            if (enumerable is arr)
            {
                foreach (object o in (IEnumerable)enumerable)
                {
                    lst.Add(GetAssignable(o, context));
                }
            }
            else
            {
                lst.Add(GetAssignable(enumerable, context));
            }


            return lst;
        }

        /// <summary>
        /// gets an assignable from dynamic.
        /// </summary>
        /// <param name="assignable"></param>
        /// <returns></returns>
        public static IAssignable GetAssignable(object assignable, UalContext context)
        {

            PrismNullArgumentException.VerifyNotNull(assignable, "assignable");
            PrismNullArgumentException.VerifyNotNull(context, "context");

            IAssignable agn = null;
            obj o = assignable as obj;

            // A raw value is wrapped as a dimension obj with the value under "members", but only
            // when the context expects a dimension with a members filter and holds a dimension.
            // Those Get calls throw KeyNotFoundException when the context lacks the keys;
            // otherwise NotImplementedException is thrown.
            if (o == null)
            {
                // if the type is unknown, except value object - exception
                if ((context.GetExpectedUalType() == types.dimension) 
                        && (context.GetExpectedFilterType() == filtertypes.members) 
                        && (context.GetDimension() != null))
                {
                    o = new obj();
                    o["type"] = types.dimension.ToString();
                    o[filtertypes.members.ToString()] = assignable;

                }
                else
                {
                    throw new NotImplementedException();
                }
            }

            filtertypes filtertype;
            types type = ResolveTypeDefinitions(o, context, out filtertype);

            //with those exceptions
            switch (type)
            {
                case types.dimension:
                    // The inferred filter type is written back as "filterType" so the slicer
                    // factory sees it.
                    context.TryPushInstance(o, "dim", "culture", "format");
                    if (filtertype != filtertypes.unknown)
                        o["filterType"] = filtertype.ToString();

                    agn = UalSlicerFactory.GetSlicer(o, context);
                    break;
                case types.measure:
                    // The first measure dimension is pushed before the instance, so a measure
                    // definition without its own dim resolves to it. The two "dim" pops,
                    // PopDimension here and TryPopInstance below, balance the two pushes.
                    context.PushDimension(context.DSD.DataSource.MeasureDimensions[0]);
                    context.TryPushInstance(o, "dim", "culture", "format");
                    agn = UalMeasureFactory.GetMeasure(o, context);
                    context.PopDimension();
                    break;

            }

            // Context values are popped before the caption is applied; the caption needs only the
            // built assignable.
            context.TryPopInstance(o);
            var caption = o.Get<string>("title");
            if (!string.IsNullOrEmpty(caption))
            {
                agn.SetCaption(caption);
            }
            return agn;


        }
    }
}
