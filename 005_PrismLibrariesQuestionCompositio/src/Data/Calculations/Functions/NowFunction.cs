using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    /// <summary>
    /// Represents the concept of the 'Now'
    /// </summary>
    [MemberFunctionTypeA]
    public sealed class NowFunction : MemberFunctionBase
    {
        /// <summary>
        /// Declared here but never read by any shown member of this class; the ParentDimension
        /// property derives its answer from the parameter instead.
        /// </summary>
        private IDimension parentDimension;

        /// <summary>
        /// Constructs a new Now function.
        /// </summary>
        public NowFunction()
        {
            // The single parameter accepts either a dimension or a level; ParentDimension and
            // ParentLevel below both branch on which of the two was assigned.
            Parameters.Add(new Parameter(this, "Dimension Expression", ParameterValueTypes.DimensionExpression, false));
            parentDimension = null;
        }

        /// <summary>
        /// Internal Constructor, used by serialization. Should not be accessed otherwise
        /// </summary>
        internal NowFunction(string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
        }

        #region IFunction Members
        /// <summary>
        /// Gets the parent dimension that this function comes from. If the parameter is not assigned yet, null is returned.
        /// </summary>
        /// 
        public override IDimension ParentDimension
        {
            get
            {
                // An unassigned parameter yields null rather than throwing, so callers must handle
                // a null dimension before the expression is complete.
                if (Parameters["Dimension Expression"].IsAssigned == false)
                    return null;
                // A dimension is tried first; anything that is not a dimension is assumed to be a
                // level.
                IDimension pd = Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
                if (pd != null)
                    return pd;
                // Direct cast: if the assigned value is neither a dimension nor a level this
                // throws InvalidCastException instead of returning null.
                ILevel pl = (ILevel)Parameters["Dimension Expression"].Value.AsIAssignable;
                return pl.ParentDimension;
            }
        }
        /// <summary>
        /// Gets the parent level that this function operates on. If the parameter is not assigned yet, null is returned.
        /// </summary>
        /// 
        public override ILevel ParentLevel
        {
            get
            {
                // Same null rule as ParentDimension: nothing is resolved until the parameter is
                // assigned.
                if (Parameters["Dimension Expression"].IsAssigned == false)
                    return null;
                IDimension pd = Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
                // When a whole dimension is given, the function works on its deepest level, so Now
                // on a time dimension resolves at its finest granularity.
                if (pd != null)
                    return pd.LastLevel;

                // As in ParentDimension, a non-dimension value is cast to ILevel and throws if it
                // is something else.
                ILevel pl = (ILevel)Parameters["Dimension Expression"].Value.AsIAssignable;
                return pl;
            }
        }
        #endregion

        #region IDictionaryElement Members
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Now";
            }
        }
        #endregion

        #region Faked DataCollection Dimension

        /// <summary>
        /// Stub dimension that satisfies IDimension with as little state as possible. Only the
        /// cached first and last members, the dead flag, the field collection and the table hold
        /// values; most other members throw, so callers must touch only those.
        /// </summary>
        private class NowDimension : IDimension
        {
            private DataSource parent;
            private string uniqueID;
            private string caption;

            private IMember firstMember;
            private IMember lastMember;
            private bool isDeadDimension;
            private DimensionFieldCollection dimensionFields;
            private DimensionTable dimensionTable;

            /// <summary>
            /// A weak event lets handlers be collected even while this stub is still alive.
            /// </summary>
            private WeakEvent<System.EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");

            public NowDimension(DataSource dataSource)
            {
                parent = dataSource;
                // A fresh GUID gives every stub a distinct identity, so two instances never
                // compare equal by id.
                uniqueID = Guid.NewGuid().ToString();
                // The caption is the generated id, yet the Caption property below throws, so this
                // value is reachable only inside the class.
                caption = uniqueID;
                firstMember = null;
                lastMember = null;
                // The field collection and table start empty instead of null, so their getters
                // never return null unless a caller sets null.
                dimensionFields = new DimensionFieldCollection();
                dimensionTable = new DimensionTable();
            }

            #region Unimplemented zone :) ==========================================================


            public void Reset()
            {
                throw new Exception("The method or operation is not implemented.");
            }
            #endregion Unimplemented zone ==========================================================

            #region SetByConstructor =================================================
            /// <summary>
            /// Gets the levels in this dimension. Not implemented.
            /// </summary>
            public LevelReadOnlyCollection Levels
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the last level in this dimension. Not implemented.
            /// </summary>
            public ILevel LastLevel
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the parent dataSource of this dimension.
            /// </summary>
            public DataSource ParentDataSource
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the name of the parent datasource
            /// </summary>
            public string DataSourceName
            {
                get
                {
                    // Returns null instead of throwing, so code that asks for the data source name
                    // sees "no data source" without an exception.
                    return null;
                }
            }
            /// <summary>
            /// Gets the unique name of this dimension. Not implemented.
            /// </summary>
            public string UniqueName
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the name of this dimension. Not implemented.
            /// </summary>
            public string Name
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets or sets which lookuptable to use.
            /// </summary>
            public string LookupTable
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets or sets whether this dimension uses the olap default member. Always returns false.
            /// </summary>
            public bool UseOlapDefaultMember
            {
                get
                {
                    // The setter discards its value, so this always reads false whatever was
                    // assigned.
                    return false;
                }
                set
                {
                }
            }
            /// <summary>
            /// Gets or sets if this dimension should be sorted by numeric representation (string-)value.
            /// </summary>
            public bool OLAPSortAsNumeric
            {
                get
                {
                    // Always false; the setter is ignored.
                    return false;
                }
                set
                {
                }
            }

            /// <summary>
            /// Gets or sets the name of the column used for joining with the lookup table
            /// </summary>
            public string LookupJoinColumn
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets or sets the name of the column with values to be used from the lookup table.
            /// </summary>
            public string LookupResultColumn
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets or sets the name of the column used for joining with the real value in the base table
            /// </summary>
            public string BaseColumn
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the hierarchy name used by XML/A. Always returns null.
            /// </summary>
            public string Hierarchy
            {
                get
                {
                    return null;
                }
            }
            /// <summary>
            /// Gets the MetaDataDimension for this dimension. Always returns null.
            /// </summary>
            public MetaDataDimension Metadata
            {
                get
                {
                    return null;
                }
            }
            /// <summary>
            /// Gets a flag determining if this dimension has been indexed into its current location.
            /// </summary>
            public bool IsIndexed
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets a flag determining if this dimension contains more than one level.
            /// </summary>
            public bool IsMultiLevel
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets a flag determining if this dimension is a real dimension or a calculated/aggregated one.
            /// </summary>
            public bool IsRealDimension
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }

            /// <summary>
            /// Gets the and sets the shared flag if the dimension is used shared in OLAP server generation. This dimensions will always use private dimensions.
            /// </summary>
            public bool HasSharedDimension
            {
                get
                {
                    // Always false; the setter is ignored.
                    return false;
                }
                set
                {
                }
            }
            /// <summary>
            /// Gets the type of this dimension. This dimensions type is unknown.
            /// </summary>
            public DimensionTypes DimensionType
            {
                get
                {
                    // Unknown type, so the stub is never treated as a time or measure dimension by
                    // type checks.
                    return DimensionTypes.Unknown;
                }
            }
            /// <summary>
            /// Gets or sets the default member of this dimension. The default member determines which member this member returns to when a new query is made.
            /// An example would be a Revenue measure or current year time dimension.
            /// If the member has been indexed the default member must be one of the first levels members.
            /// If the dimension has not been indexed then the defaultmember could be differentmembers as long as they all belong to the same level.
            /// </summary>
            public IMember DefaultMember
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets or sets the cached first member.
            /// </summary>
            public IMember FirstMember
            {
                get
                {
                    // Holds null until a caller sets it; the constructor clears both cached
                    // members.
                    return firstMember;
                }
                set
                {
                    firstMember=value;
                }
            }
            /// <summary>
            /// Gets or sets the cached last member.
            /// </summary>
            public IMember LastMember
            {
                get
                {
                    return lastMember;
                }
                set
                {
                    lastMember=value;
                }
            }
            /// <summary>
            /// Gets or sets the culture info for filtering depth. Will always return null.
            /// </summary>
            public CultureInfo Culture
            {
                get
                {
                    // Always null; the setter is ignored, so culture-aware callers must fall back
                    // to their own culture.
                    return null;
                }
                set
                {
                }
            }
            /// <summary>
            /// Gets or sets the tag for the BaseMetaData class. Not used.
            /// </summary>
            public object Tag
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets a flag if this dimension supports expanding all of its members. This dimension does not support that.
            /// </summary>
            public bool CanExpandAllMember
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets or sets the visible status on this dimension.
            /// </summary>
            public bool Visible
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets a flag determening wheter or not this dimension is considered to be a numeric value.
            /// </summary>
            public bool IsNumeric
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            #endregion SetByConstructor ============================================================



            #region DimensionBuilder ===============


            /// <summary>
            /// Creates a CalculatedMember dimension with the specified caption.
            /// </summary>            
            /// <param name="caption">The caption to use for the dimension.</param>
            public CalculatedMember CreateCalculatedMember(string caption)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Creates a CalculatedMember dimension with the specified caption and sets its parent
            /// Level for the queries formula's AnchorLevel
            /// </summary>            
            /// <param name="caption">The caption to use for the dimension.</param>
            /// <param name="parentLevel">The level to use as the formula's AnchorLevel.</param>
            public CalculatedMember CreateCalculatedMember(string caption, ILevel parentLevel)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Creates a measure. Not implemented.
            /// </summary>
            public IMeasure CreateMeasure(string caption, AggregationTypes aggregation)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            #endregion

            #region Odd Stuff New

            /// <summary>
            /// Gets or sets if this dimension has been deactivated. Mostly used for calculated members.
            /// </summary>
            public bool IsDeadDimension
            {
                get
                {
                    return isDeadDimension;
                }
                set
                {
                    isDeadDimension=value;
                }
            }
            /// <summary>
            /// Gets or sets the fields that are used for calculated behind the scenes fields.
            /// </summary>
            public DimensionFieldCollection DimensionFields
            {
                get
                {
                    return dimensionFields;
                }
                set
                {
                    dimensionFields=value;
                }
            }
            /// <summary>
            /// Gets or sets the calculated DimensionTableCollection.
            /// </summary>
            public DimensionTable DimensionTable
            {
                get
                {
                    return dimensionTable;
                }
                set
                {
                    dimensionTable = value;
                }
            }

            #endregion

            #region uninportant until now stuff

            /// <summary>
            /// Gets or sets the caption for the interface IMetadataElement
            /// </summary>
            public string Caption
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the UniqueID for use for dictionaries
            /// </summary>
            public object Key
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }

            #endregion

            #region Parameter Disposition

            /// <summary>
            /// Gets the assignment value type of this object.
            /// </summary>
            public ParameterValueTypes GetValueType()
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Creates a clone of the object which will replace this object. The clone will consist of all the same parameters and values as this object, but not be identical.
            /// </summary>
            public IAssignable DeepClone()
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Creates a clone of the object which will replace this object. The clone will consist of all the same parameters and values as this object, but not be identical.
            /// Keeps the parameters' ID if specified true.
            /// </summary>
            public IAssignable DeepClone(bool keepID)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Gets the parameters that belong directly to this object, and not a parameter's parameters.
            /// </summary>
            public OwnerParameterReadOnlyCollection OwnerParameters
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets or sets the unique ID for this IAssignable object. 
            /// Should not be called normally.
            /// </summary>
            public string UniqueID
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            #endregion
            #region Validation

            /// <summary>
            /// Invalidate the current object. Should not be called normally.
            /// </summary>
            public void Invalidate()
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Gets a flag stating whether the object is valid or not.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }

            #endregion

            #region Events
            /// <summary>
            /// Gets or sets the event that is fired whenever the valid state of the object has changed. This happens when an underlying parameter's assigned value has changed.
            /// </summary>
            public event System.EventHandler OnValidStateChanged
            {
                add
                {
                    // Handlers are kept by the weak event, but nothing in this class ever raises
                    // it.
                    OnValidStateChangedEvent.Add(value);
                }
                remove
                {
                    OnValidStateChangedEvent.Remove(value);
                }
            }
            #endregion
            #region Serialization

            /// <summary>
            /// Serializes this object according to the specified context.
            /// </summary>
            /// <param name="context">The specified serialization context.</param>
            /// <param name="type">The type of serialization (Xml / Binary)
            /// </param>
            public string Serialize(SerializationContext context, SerializationType type)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Serializes this object into an XmlTextWriter.
            /// </summary>
            /// <param name="xtw">The specified XmlTextWriter.</param>
            /// <param name="type">The type of serialization (Xml / Binary)
            /// </param>
            /// <param name="context">The specified serialization context.</param>
            public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            #endregion

            /// <summary>
            /// Converts a IMetaDataElement into a formula expression in the same style as prism uses to
            /// flatten a formula without dimension indications
            /// </summary>
            public string ToFlatExpression()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Converts a IMetaDataElement into a formula expression in the same style as prism uses
            /// to flatten a formula
            /// </summary>
            public string ToExpression()
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
        #endregion 

        #region Faked DataCollection Level

        /// <summary>
        /// Stub level that belongs to a NowDimension. Only its parent, unique name, key, metadata
        /// and paging info return values; every other member throws.
        /// </summary>
        private class NowLevel : ILevel
        {
            #region Data
            private NowFunction.NowDimension parent;
            private string uniqueID;
            private string caption;
            /// <summary>
            /// Typed on DataSource, unlike the dimension stub's EventArgs, but it only stores
            /// handlers here and is never raised.
            /// </summary>
            private WeakEvent<DataSource> OnValidStateChangedEvent = new WeakEvent<DataSource>("OnValidStateChanged");
            #endregion Data
            #region SetIndirectly


            #region Unwanted Extra Stuff For the Job

            /// <summary>
            /// Constructor
            /// </summary>
            public NowLevel(NowDimension parent)
            {
                this.parent = parent;
                // The GUID is the level's only identity; UniqueName and Key both return it, so
                // each stub level is unique in dictionaries.
                uniqueID = Guid.NewGuid().ToString();
                caption = uniqueID;
            }

            /// <summary>
            /// Gets or sets the metadata of this level.
            /// </summary>
            MetaDataLevel ILevel.Metadata
            {
                // The auto-property is implemented explicitly, so it can be reached only through
                // an ILevel reference.
                get;
                set;
            }
            #endregion
            #region Unneeded - Unwanted Stuff


            /// <summary>
            /// Resets this level. Not implemented.
            /// </summary>
            public void Reset()
            {
                throw new Exception("The method or operation is not implemented.");
            }


            /// <summary>
            /// Not Supported.
            /// </summary>
            public MemberReadOnlyCollection Members
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the attributes belonging to the members of this level.
            /// </summary>
            public MemberAttributeReadOnlyCollection MemberAttributes
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the ordinal of this level. Not implemented.
            /// </summary>
            public long Ordinal
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the base column name. Not implemented.
            /// </summary>
            public string BaseColumn
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the LevelType. Not implemented.
            /// </summary>
            public LevelTypes LevelType
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets a flag determining if this level has cached members. Not implemented.
            /// </summary>
            public bool HasCachedMembers
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets or sets the tag for this dictionary element, will not be used
            /// </summary>
            public object Tag
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the null member not used
            /// </summary>
            public IMember GetNullMember()
            {
                throw new Exception("The method or operation is not implemented.");
            }
            #endregion Unneeded - Unwanted Stuff

            #endregion SetIndirectly

            #region Only Used from Methods


            /// <summary>
            /// Gets the dimension that this level belongs to
            /// </summary>
            public IDimension ParentDimension
            {
                get
                {
                    // Returns the stub dimension given to the constructor, which may be null if
                    // the caller passed null.
                    return parent;
                }
            }
            /// <summary>
            /// Gets the parent dataSource of this dimension.
            /// </summary>
            public DataSource ParentDataSource
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets or sets the caption for the interface IMetadataElement
            /// </summary>
            public string Caption
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets the UniqueName
            /// </summary>
            public string UniqueName
            {
                get
                {
                    return uniqueID;
                }
            }
            /// <summary>
            /// Gets the UniqueID for use for dictionaries
            /// </summary>
            public object Key
            {
                get
                {
                    return uniqueID;
                }
            }

            #region Parameter Disposition

            /// <summary>
            /// Gets the assignment value type of this object.
            /// </summary>
            public ParameterValueTypes GetValueType()
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Creates a clone of the object which will replace this object. The clone will consist of all the same parameters and values as this object, but not be identical.
            /// </summary>
            public IAssignable DeepClone()
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Creates a clone of the object which will replace this object. The clone will consist of all the same parameters and values as this object, but not be identical.
            /// </summary>
            public IAssignable DeepClone(bool keepID)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Gets the parameters that belong directly to this object, and not a parameter's parameters.
            /// </summary>
            public OwnerParameterReadOnlyCollection OwnerParameters
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Gets or sets the unique ID for this IAssignable object. 
            /// Should not be called normally.
            /// </summary>
            public string UniqueID
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            #endregion

            #region Validation
            /// <summary>
            /// Gets the name not used for anything
            /// </summary>
            public string Name
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Invalidate the current object. Should not be called normally.
            /// </summary>
            public void Invalidate()
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Gets a flag stating whether the object is valid or not.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }

            #endregion

            #region Events
            /// <summary>
            /// Gets or sets the event that is fired whenever the valid state of the object has changed. This happens when an underlying parameter's assigned value has changed.
            /// </summary>
            public event System.EventHandler OnValidStateChanged
            {
                add
                {
                    OnValidStateChangedEvent.Add(value);
                }
                remove
                {
                    OnValidStateChangedEvent.Remove(value);
                }
            }
            #endregion
            #region Serialization

            /// <summary>
            /// Serializes this object according to the specified context.
            /// </summary>
            /// <param name="context">The specified serialization context.</param>
            /// <param name="type">The type of serialization (Xml / Binary)
            /// </param>
            public string Serialize(SerializationContext context, SerializationType type)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Serializes this object into an XmlTextWriter.
            /// </summary>
            /// <param name="context">The specified serialization context.</param>
            /// <param name="xtw">The specified XmlTextWriter.</param>
            /// <param name="type">The type of serialization (Xml / Binary)
            /// </param>
            public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            #endregion

            #endregion Only Used from Methods


            /// <summary>
            /// Converts a IMetaDataElement into a formula expression in the same style as prism uses to
            /// flatten a formula without dimension indications
            /// </summary>
            public string ToFlatExpression()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Converts a IMetaDataElement into a formula expression in the same style as prism uses
            /// to flatten a formula
            /// </summary>
            public string ToExpression()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            #region Query Stuff

            /// <summary>
            /// Gets the DataSource.
            /// </summary>
            public DataSource DataSource
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
            /// <summary>
            /// Returns a clone of the query on which this QueryManifest belongs which
            /// has been stripped down for communication over webservices.
            /// </summary>
            public Query GetQueryObject()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Gets the scope for this slicer.
            /// </summary>
            public SlicerCollection Scope
            {
                // This member throws NotSupportedException, whereas the other stubs throw a plain
                // Exception.
                get { throw new NotSupportedException(); }
            }
            /// <summary>
            /// Gets the value of a row in an open datareader..
            /// </summary>
            public object GetValue(IDataRowReader dataReader)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Gets the value of the element pointed to by the Dbm from the context of the specified UalDataReader
            /// </summary>
            /// <param name="dataReader"></param>
            public object GetValue(UalDataReader dataReader)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Gets the query needed to retreive information from a datasource using the native provider's syntax.
            /// </summary>
            public string GetNativeQueryString()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Gets the query needed to retreive information from a datasource using the native provider's syntax.
            /// </summary>
            /// <param name="withTimeLevelCols">include the fields for each time level</param>
            public string GetNativeQueryString(bool withTimeLevelCols)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Gets the query's manifest.
            /// </summary>
            public QueryManifest GetManifest()
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// Gets or sets the paging info linked to this query.
            /// </summary>
            public PagingInfo PagingInfo
            {
                // Plain auto-property: it holds whatever is assigned, starting at null.
                get;
                set;
            }
            #endregion
        }
        #endregion
    }
}
