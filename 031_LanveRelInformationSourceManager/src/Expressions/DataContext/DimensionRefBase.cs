using System;
using System.Linq;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data;
using System.Xml.Serialization;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    /// <summary>
    /// Represents a member reference that resolves to an expression object based on ES.
    /// </summary>
    public abstract class DimensionRefBase : MemberRef, IValuedMember
    {
        /// <summary>
        /// Matched against dimension unique IDs without regard to case when the reference is
        /// resolved.
        /// </summary>
        private string _id;
        

        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionRefBase"/> class.
        /// </summary>
        protected DimensionRefBase() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionRefBase"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="id">The ID.</param>
        protected DimensionRefBase(string name, string id)
            : base(name) 
        {
            ID = id;
        }
        /// <summary>
        /// Gets or sets the UID.
        /// </summary>
        /// <value>The UID.</value>
        [XmlAttribute]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        #region IValuedMember Members

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public abstract object Value { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resolves a UAl object
        /// </summary>
        /// <param name="dsdid">The dsdid.</param>
        /// <returns></returns>
        public override IAssignable ResolveUalInstance(String dsdid)
        {
            // Returns null when the data source is not found rather than throwing.
            DataSourceDocument dsdoc = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
            if (dsdoc == null) return null;
            // Also returns null when no dimension has a matching unique ID, ignoring case.
            return dsdoc.DataSource.Dimensions.FirstOrDefault(d => d.UniqueID.Equals(ID, StringComparison.OrdinalIgnoreCase));
        }

        #endregion Public Methods


        static DimensionRefBase FromDimension(IDimension dimension, String caption, String uniqueID)
        {
            // Time is checked before numeric, so a dimension that passes both checks becomes a
            // time reference.
            if (DimensionSettings.IsTimeDimension(dimension))
            {
                return new TimeDimensionRef(caption, uniqueID);
            }
            else if (DimensionSettings.IsNumericDimension(dimension))
            {
                return new NumericDimensionRef(caption, uniqueID);
            }
            // Any dimension that is neither time nor numeric falls back to a text reference.
            return new TextDimensionRef(caption, uniqueID);
        }


        /// <summary>
        /// Creates a reference to a dimension using the name of the object (not an ID).
        /// <remarks>Supported objects include dimensions, slicers and sets.</remarks>
        /// </summary>
        /// <param name="a">The assignable.</param>
        /// <returns></returns>
        public static DimensionRefBase FromAssignable(IAssignable a)
        {
            if (a is IDimension)
            {
                // Dimensions are checked before slicers and sets; an object of none of these types
                // yields null.
                return FromDimension(a as IDimension);
            }
            else if (a is ISlicer)
            {
                return FromSlicer(a as ISlicer);
            }
            else if (a is Set)
            {
                return FromSet(a as Set);
            }
            return null;
        }


        /// <summary>
        /// Froms the dimension.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <returns></returns>
        public static DimensionRefBase FromDimension(IDimension dimension)
        {
            return FromDimension(dimension, dimension.Caption, dimension.UniqueID);
        }


        /// <summary>
        /// Froms the slicer.
        /// </summary>
        /// <param name="slicer">The slicer.</param>
        /// <returns></returns>
        public static DimensionRefBase FromSlicer(ISlicer slicer)
        {
            // The slicer's own caption and unique ID are used, while the reference type comes from
            // its dimensionality.
            return FromDimension(slicer.Dimensionality, slicer.Caption, slicer.UniqueID);
        }

        /// <summary>
        /// Froms the set.
        /// </summary>
        /// <param name="set">The set.</param>
        /// <returns></returns>
        public static DimensionRefBase FromSet(Set set)
        {
            // The set's own caption and unique ID are used, while the reference type comes from
            // its dimensionality.
            return FromDimension(set.Dimensionality, set.Caption, set.UniqueID);
        }
    }
}
