/*
 * Defines the measures a dimension can offer, and the collection that holds them and saves and
 * restores their settings. Each measure has a fixed name, a Visible flag and a CreateMeasure
 * method. Subclasses override CreateMeasure to build a calculated member by aggregating either the
 * parent dimension or one of its time sub-dimensions. GetXml writes one element per measure, named
 * after its runtime type. SetXml matches those elements back to measures already in the collection
 * by that type name, so it restores settings but never creates measures.
 */
namespace LanveRel.InformationSourceManager.Abacus.Model
{
    using System;
    using System.Collections.ObjectModel;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using System.Linq;
    using Prism.Runtime.Base.Exceptions;

    /// <summary>
    /// Represents a collection of measures.
    /// </summary>
    public class Measures : ObservableCollection<Measure>
    {
        /// <summary>
        /// Evaluates to "Measures", the element name SetXml requires; GetXml writes the same name
        /// as a literal, so the two must be changed together.
        /// </summary>
        private static readonly string XmlRoot = typeof(Measures).Name;

        public Measures()
        {
        }

        public Measures(params Measure[] measures)
        {
            measures.VerifyNotNull("measures");

            // Each measure goes through Add unchecked, so two measures of the same type can both
            // be stored.
            foreach (Measure cm in measures)
                Add(cm);
        }

        public Measures(IEnumerable<Measure> measures)
        {
            measures.VerifyNotNull("measures");

            // Same as the params constructor; the sequence is read once, in order.
            foreach (Measure cm in measures)
                Add(cm);
        }

        /// <summary>
        /// gets whether this collection is empty
        /// </summary>
        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// Hidden measures are left out unless writeHidden is true; a measure left out has no
        /// element, so a later SetXml keeps its current Visible value.
        /// </summary>
        public virtual XElement GetXml(bool writeHidden)
        {
            var e = new XElement("Measures");
            for (int i = 0; i < Count; ++i)
                if (writeHidden || this[i].Visible)
                    e.Add(this[i].GetXml());
            return e;
        }

        /// <summary>
        /// assuming the serializer has created instances of all known measures, applies
        /// all settings
        /// </summary>
        /// <param name="root"></param>
        public virtual void SetXml(XElement root)
        {
            root.VerifyNotNull("root");
            // Accepts either a parent element that holds a Measures child or the Measures element
            // itself; any other element name throws a DeserializationException.
            var subRoot = root.Element(XmlRoot);
            if (subRoot != null)
            {
                root = subRoot;
            }

            if (!root.Name.LocalName.Equals(XmlRoot))
                throw new DeserializationException("error deserizliaing, expecting '" + XmlRoot +
                                                  "' got '" + root.Name.LocalName + "'");
            Measure l;
            foreach (XElement e in root.Elements())
            {
                // Picks the first measure whose runtime type name equals the element name, so a
                // Sum element configures the Sum instance; elements with no matching type are
                // skipped, and when two measures share a type only the first is loaded.
                l = this.FirstOrDefault(m => m.GetType().Name == e.Name);
                if (l != null)
                    l.LoadXml(e);
            }
        }
    }

    /// <summary>
    /// Base of every measure: the dimension and name are fixed at construction, the dimension is
    /// also passed to the BindableObject base, and Visible starts as false.
    /// </summary>
    public class Measure : Prism.Runtime.Base.ObjectModel.BindableObject
    {
        private bool _visible;
        private string _name;
        private Dimension _dimension;

        protected Measure(Dimension dimension, string name) : base(dimension)
        {
            _dimension = dimension;
            _visible = false;
            _name = name;
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                // Raises PropertyChanged only on a real change, so assigning the current value is
                // silent.
                if (_visible == value) return;
                _visible = value;
                RaisePropertyChanged("Visible");
            }
        }

        public string Name
        {
            get { return _name; }
        }

        public Dimension Dimension
        {
            get { return _dimension; }
        }

        public virtual Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // The base class builds no member and returns null; each built-in measure overrides
            // this.
            return null;
        }

        internal virtual void LoadXml(XElement root)
        {
            // Writes the field directly, so loading settings raises no PropertyChanged for
            // Visible.
            _visible = root.GetAttBool("Visible");
        }

        public virtual XElement GetXml()
        {
            // The element is named after the runtime type, which is the key SetXml matches on;
            // renaming a subclass stops settings saved under the old name from loading.
            var root = new XElement(GetType().Name);
            root.SetAtt("Visible", Visible);
            return root;
        }
    }

    #region Built In Measures
    
    /// <summary>
    /// Counts over the parent dimension itself.
    /// </summary>
    public class Count : Measure
    {
        /// <summary>
        /// Built-in measures have internal constructors, so only this assembly creates them; each
        /// display name comes from a resource string.
        /// </summary>
        internal Count(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.Count)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(parentDimension,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.Count);
        }
    }

    /// <summary>
    /// Aggregates the parent dimension with DistinctCount rather than Count.
    /// </summary>
    public class CountDuplicates : Measure
    {
        internal CountDuplicates(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountDuplicates)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(parentDimension,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.DistinctCount);
        }
    }

    /// <summary>
    /// Sum, Avg, Min and Max differ from Count only in the aggregation type they pass to
    /// CMTools.Aggregate for the parent dimension.
    /// </summary>
    public class Sum : Measure
    {
        internal Sum(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.Sum)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(parentDimension,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.Sum);
        }
    }

    /// <summary>
    /// Averages over the parent dimension.
    /// </summary>
    public class Avg : Measure
    {
        internal Avg(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.Avg)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(parentDimension,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.Avg);
        }
    }

    /// <summary>
    /// Takes the minimum over the parent dimension.
    /// </summary>
    public class Min : Measure
    {
        internal Min(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.Min)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(parentDimension,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.Min);
        }
    }

    /// <summary>
    /// Takes the maximum over the parent dimension.
    /// </summary>
    public class Max : Measure
    {
        internal Max(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.Max)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(parentDimension,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.Max);
        }
    }

    /// <summary>
    /// The time counts below do not aggregate the parent dimension directly; each first asks
    /// DataSourceDocument for a time sub-dimension of it.
    /// </summary>
    public class CountDays : Measure
    {
        internal CountDays(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountDays)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // When no day sub-dimension is found for parentDimension, the method returns null, so
            // this measure yields no member.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetDayDimension(parentDimension);
            if (dim == null) return null;
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.Count);
        }
    }

    public class CountMonths : Measure
    {
        internal CountMonths(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountMonths)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Same pattern as CountDays, using the months sub-dimension.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetMonthsDimension(
                parentDimension);
            if (dim == null) return null;
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.Count);
        }
    }

    public class CountQuarters : Measure
    {
        internal CountQuarters(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountQuarters)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Same pattern, using the quarters sub-dimension; returns null when it is not found.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetQuartersDimension(
                parentDimension);
            if (dim == null) return null;
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.Count);
        }
    }

    public class CountYears : Measure
    {
        internal CountYears(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountYears)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Same pattern, using the year sub-dimension.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetYearDimension(parentDimension);
            if (dim == null) return null;
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.Count);
        }
    }

    public class CountDaysOfWeek : Measure
    {
        internal CountDaysOfWeek(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountDaysOfWeek)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Same pattern, using the days-of-week sub-dimension; returns null when it is not
            // found.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetDaysOfWeekDimension(
                parentDimension);
            if (dim == null) return null;
            return LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.Count);
        }
    }

    public class CountWeeks : Measure
    {
        internal CountWeeks(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountWeeks)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Same pattern, using the weeks sub-dimension.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetWeeksDimension(parentDimension);
            if (dim == null) return null;
            return LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                            Prism.Libraries.QuestionComposition.Data.AggregationTypes.Count);
        }
    }
    #endregion

    #region Time Measures
    /// <summary>
    /// The DupCount measures mirror the time counts above, using the same sub-dimension lookups,
    /// but aggregate with DistinctCount instead of Count.
    /// </summary>
    public class DupCountDays : Measure
    {
        internal DupCountDays(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountDuplicateDays)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Returns null when the parent has no day sub-dimension, as CountDays does.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetDayDimension(parentDimension);
            if (dim == null) return null;
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.DistinctCount);
        }
    }

    public class DupCountMonths : Measure
    {
        internal DupCountMonths(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountDuplicateMonths)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Months sub-dimension, aggregated with DistinctCount.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetMonthsDimension(
                parentDimension);
            if (dim == null) return null;
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.DistinctCount);
        }
    }

    public class DupCountQuarters : Measure
    {
        internal DupCountQuarters(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountDuplicateQuarters)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Quarters sub-dimension, aggregated with DistinctCount; returns null when it is not
            // found.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetQuartersDimension(
                parentDimension);
            if (dim == null) return null;
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.DistinctCount);
        }
    }

    public class DupCountYears : Measure
    {
        internal DupCountYears(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountDuplicateYears)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Year sub-dimension, aggregated with DistinctCount.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetYearDimension(parentDimension);
            if (dim == null) return null;
            return
                LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.DistinctCount);
        }
    }

    public class DupCountDaysOfWeek : Measure
    {
        internal DupCountDaysOfWeek(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountDuplicateDaysOfWeek)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Days-of-week sub-dimension, aggregated with DistinctCount; returns null when it is
            // not found.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetDaysOfWeekDimension(
                parentDimension);
            if (dim == null) return null;
            return LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                    Prism.Libraries.QuestionComposition.Data.AggregationTypes.DistinctCount);
        }
    }

    public class DupCountWeeks : Measure
    {
        internal DupCountWeeks(Dimension d)
            : base(d, LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources.CountDuplicateWeeks)
        {
        }

        public override Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateMeasure(
            Prism.Libraries.QuestionComposition.Data.IDimension parentDimension)
        {
            // Weeks sub-dimension, aggregated with DistinctCount; this is the last built-in
            // measure SetXml can match by type name.
            var dim = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetWeeksDimension(parentDimension);
            if (dim == null) return null;
            return LanveRel.InformationSourceManager.Tools.CMTools.Aggregate(dim,
                            Prism.Libraries.QuestionComposition.Data.AggregationTypes.DistinctCount);
        }
    }
    #endregion
}
