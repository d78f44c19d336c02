/*
 * Models aggregation kinds as small objects whose only state is PrimitiveType, with one subclass
 * per kind and CreatePrimitive mapping an enum value to the matching subclass. Persistence follows
 * the Iobject contract: GetAttributes writes the kind as an integer under "pt" and Deserialize
 * reads it back, while the base Serialize writes no child content. AggregationCollection writes
 * its item count as an attribute and then saves each item in order; on load it reads exactly that
 * many items back from the reader. ToDynamic exposes the kind by name under "type".
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.IntelliAppServices.Data
{
    public abstract class AggregationBase : Iobject
    {
        public const string DynamicTypePropertyName = "type";

        public AggregationTypes PrimitiveType
        {
            get;
            // Protected so that only subclasses fix the kind, each in its constructor; Deserialize
            // later overwrites it with the stored number.
            protected set;
        }

        public virtual object ToDynamic()
        {
            // Builds a dynamic object with a single "type" property holding the enum name, e.g. a
            // SumAggregation yields type = "Sum".
            return new System.Dynamic.obj().Set(DynamicTypePropertyName, PrimitiveType.ToString());
        }
        #region Public Methods



        /// <summary>
        /// Any type without a dedicated class, including Default, maps to the plain Aggregation.
        /// </summary>
        public static AggregationBase CreatePrimitive(AggregationTypes aggtype)
        {
            // Each returned object's constructor sets its own PrimitiveType, so
            // CreatePrimitive(x).PrimitiveType equals x for the six listed kinds and is Default
            // for every other value.
            switch (aggtype)
            {
                case AggregationTypes.Avg:
                    return new AvgAggregation();
                case AggregationTypes.Max:
                    return new MaxAggregation();
                case AggregationTypes.Min:
                    return new MinAggregation();
                case AggregationTypes.CountDuplicates:
                    return new CountDupAggregation();
                case AggregationTypes.Count:
                    return new CountAggregation();
                case AggregationTypes.Sum:
                    return new SumAggregation();
                default:
                    return new Aggregation() ;
            }
        }

        public virtual void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            // The indexer throws if "pt" is absent, and the integer is cast without a range check,
            // so an unknown number is kept as an undefined enum value.
            this.PrimitiveType = (AggregationTypes)IobjectTools.GetIntValue(attributes["pt"]);
        }

        public virtual void GetAttributes(Dictionary<string, string> attributes)
        {
            // Stores the enum's integer value rather than its name; Dictionary.Add throws if "pt"
            // is already in the map.
            attributes.Add("pt", IobjectTools.GetStringValue(((int)this.PrimitiveType).ToString()));
        }

        /// <summary>
        /// Nothing to write: the kind is carried entirely by the "pt" attribute.
        /// </summary>
        public virtual void Serialize(XmlTextWriter writer, string ssid)
        {
        }
        #endregion
    }

    public class AggregationCollection : BindableCollection<AggregationBase>, Iobject
    {
        #region Public Methods

        public virtual void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            // The stored count tells the loop below how many child items follow in the reader; a
            // missing key throws.
            int count = IobjectTools.GetIntValue(attributes["count"]);

            if (count == 0)
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                // Reads the next saved item; the cast throws if the created object is not an
                // AggregationBase, and loaded items are appended after any items already present.
                this.Add((AggregationBase)IobjectTools.Create(reader, ssid));
            }
        }

        public virtual void GetAttributes(Dictionary<string, string> attributes)
        {
            attributes.Add("count", IobjectTools.GetStringValue(this.Count));
        }

        public virtual void Serialize(XmlTextWriter writer, string ssid)
        {
            if (this.Count == 0)
            {
                return;
            }
            foreach (AggregationBase item in this)
            {
                // Items are saved in collection order, which is the order Deserialize adds them
                // back.
                IobjectTools.Save(item, writer, ssid);
            }
        }
        #endregion
    }

    /// <summary>
    /// Each subclass does nothing but fix PrimitiveType in its constructor; this one stands for
    /// Default and for any kind without its own class.
    /// </summary>
    public class Aggregation : AggregationBase
    {
        public Aggregation()
        {
            this.PrimitiveType = AggregationTypes.Default;
        }
    }


    public class MinAggregation : AggregationBase
    {
        public MinAggregation()
        {
            this.PrimitiveType = AggregationTypes.Min;
        }
    }



    public class CountAggregation : AggregationBase
    {
        public CountAggregation()
        {
            this.PrimitiveType = AggregationTypes.Count;
        }
    }



    public class CountDupAggregation : AggregationBase
    {
        public CountDupAggregation()
        {
            this.PrimitiveType = AggregationTypes.CountDuplicates;
        }
    }



    public class MaxAggregation : AggregationBase
    {
        public MaxAggregation()
        {
            this.PrimitiveType = AggregationTypes.Max;
        }
    }



    public class SumAggregation : AggregationBase
    {
        public SumAggregation()
        {
            this.PrimitiveType = AggregationTypes.Sum;
        }
    }



    public class AvgAggregation : AggregationBase
    {
        public AvgAggregation()
        {
            this.PrimitiveType = AggregationTypes.Avg;
        }
    }



}
