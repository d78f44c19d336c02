#region

using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Resources;

#endregion

namespace Prism.Libraries.QuestionComposition.Data.Slicers {
    /// <summary>
    ///  Used to define level-specifications like filters, in an expression language.
    ///  To define a slicer you need to supply it with:
    ///  -Dimensionality (a Level specification)
    ///  -A member set (an enumerable list of memberSet with an operation to apply on them)
    ///  For example, to create a slicer which includes North America and Asia in the Continent level of the Location
    /// hierarchy, you need to
    ///  call GetLevel with a context root (see GenericDimension.GetLevel). Once you receive the level, call
    /// GetMembers(),
    ///  which will return a
    ///  MemberEnumerable that supports include/exclude operations. You then need to create the new member set by
    /// including North America
    ///  and Asia using
    ///  IMemberEnumerable.Include(string memberUniqueName), which will return a Context that can be used to create a
    /// new Slicer.
    /// </summary>
    public interface ISlicer: IParameterized, IMetadataElement, IAssignable, IValidatable, 
        ISerializable, IUalExpression, IDisposable, IDictionaryElement, IMigrationCapable, IQuery {
        /// <summary>
        ///  Apply a new dimensional scope to the slicer.
        ///  The SlicerCollection "scope" represent a list of dimensions + members to subset the measure with:
        ///  for example, in a measure "Orders", you might have dimensions like Location (continent, region, countrey,
        /// state, city),
        ///  Product (brand, category, group) and others like Channel etc.  if 'scope' contains North America.All from
        /// the Location dimension
        ///  and A.All from the Channel dimension then only orders from internet in North America will be taken under
        /// consideration.
        /// </summary>
        /// <param name="scope">The dimensional scope</param>
        void ApplyDimensionalScope(IDimensionEnumerator dimensions);

        /// <summary>
        ///  Gets the an iterator to traverse the levels along the ancestors line.
        /// </summary>
        /// <returns>A read-only collection of levels, ordered from least specific to most specific.</returns>
        /// <example>
        ///  Q0 would return the ordered collection of Continent, Country, State.
        /// </example>
        LevelReadOnlyCollection GetLevels();

        /// <summary>
        ///  Gets an enumerable object which allows to perform operations on the specified level's memberSet.
        /// </summary>
        /// <returns>Reference to a MemberEnumerable object.</returns>
        MemberSlicer GetMembers();

        /// <summary>
        ///  Gets an enumerable object which allows to perform operations on the specified level's memberSet.
        /// </summary>
        /// <param name="memberEvaluationMethod">Context evaluation.</param>
        /// <returns>Reference to a MemberEnumerable object.</returns>
        MemberSlicer GetMembers(MemberEvaluationMethods memberEvaluationMethod);

        /// <summary>
        ///  Gets an enumerable object which allows to perform operations on the specified level's memberSet.
        /// </summary>
        /// <param name="scope">The dimensionality scope of this context.</param>
        /// <returns>Reference to a MemberEnumerable object.</returns>
        MemberSlicer GetMembers(SlicerCollection scope);

        /// <summary>
        ///  Gets an enumerable object which allows to perform operations on the specified level's memberSet.
        /// </summary>
        /// <param name="memberEvaluationMethod">Context evaluation.</param>
        /// <param name="scope">The dimensionality scope of this context.</param>
        /// <returns>Reference to a MemberEnumerable object.</returns>
        MemberSlicer GetMembers(MemberEvaluationMethods memberEvaluationMethod, SlicerCollection scope);

        /// <summary>
        ///  Gets a copy of this context preserving its identity.
        /// </summary>
        /// <returns></returns>
        ISlicer DeepClone();

        /// <summary>
        ///  Gets a copy of this context preserving its identity if required.
        /// </summary>
        /// <returns></returns>
        ISlicer DeepClone(bool keepID);

        /// <summary>
        ///  Gets a copy of this context with a new identity.
        /// </summary>
        /// <returns></returns>
        ISlicer ShallowClone();

        /// <summary>
        ///  Creates a new Calculated Member that aggregates any overlapping selected members.
        /// </summary>
        /// <returns>the calculated member</returns>
        CalculatedMember Aggregate();

        /// <summary>
        ///  Creates a new Calculated Member that aggregates any overlapping selected members.
        /// </summary>
        /// <param name="name">the caption</param>
        /// <returns>the calculated member</returns>
        CalculatedMember Aggregate(string caption);

        /// <summary>
        ///  Creates a new Calculated Member that aggregates any overlapping selected members.
        /// </summary>
        /// <param name="aggregationType">the aggregation type</param>
        /// <param name="name">the caption</param>
        /// <returns>the calculated member</returns>
        CalculatedMember Aggregate(AggregationTypes aggregationType, string caption);

        /// <summary>
        ///  Creates a new Calculated Member that aggregates any overlapping selected members.
        /// </summary>
        /// <param name="aggregationType">the aggregation type</param>
        /// <param name="name">the caption</param>
        /// <param name="parentLevel">the optional parent level of this aggregation</param>
        /// <returns>the calculated member</returns>
        CalculatedMember Aggregate(AggregationTypes aggregationType, string caption, ILevel parentLevel);

        /// <summary>
        ///  Creates a new Calculated Member that aggregates the number of selected members.
        /// </summary>
        /// <returns>the calculated member</returns>
        CalculatedMember Count(IDimension measuresDimension);

        /// <summary>
        ///  Creates a new Calculated Member that aggregates the number of selected members.
        /// </summary>
        /// <param name="name">the caption</param>
        /// <returns>the calculated member</returns>
        CalculatedMember Count(IDimension measuresDimension, string caption);

        /// <summary>
        /// Returns the measured values tied to this slicer as a new list the caller may keep.
        /// </summary>
        List<MeasuredValue> GetMeasuredValues();

        /// <summary>
        /// Returns a slicer bound to the given data source; check CanChangeDataSource first, since
        /// hierarchical slicers depend on context and measure and cannot move to another source.
        /// </summary>
        ISlicer ChangeDataSource(DataSource dataSource);

        /// <summary>
        ///  Gets an optional user object.
        /// </summary>
        Object Tag { get; set; }

        /// <summary>
        ///  Gets the dimensionality of this slicer.
        /// </summary>
        IDimension Dimensionality { get; }

        /// <summary>
        /// Determine the dataSource of this slicer.
        /// </summary>

        DataSource DataSource { get; }

        /// <summary>
        ///  Gets or sets the caption to be output in the tree view.
        /// </summary>
        String Caption { get; set; }

        /// <summary>
        ///  Gets or sets the description of the Caption to be output in the tree view.
        /// </summary>
        String Description { get; set; }

        /// <summary>
        ///  Gets or sets whether the members defined within this slicer should serve as the slicers dimensionality
        /// definition.
        ///  If it is not set this slicer will render its members either as a clustered/squared based or hybrid based map
        /// renderer.
        /// </summary>
        bool UseDimensionalScope { get; set; }


        /// <summary>
        ///  This might happen when a layer is created for an olap database which was then modified to meet a standard
        /// database definition:
        ///  in this case all olap slicers are no longer valid and should be removed until proper olap measure(s) will be
        /// reselected for this
        ///  layer. Until then, the database cannot be queried and will throw a DatabaseException.
        /// </summary>
        bool ContainsEmptySlicer { get; }

        /// <summary>
        ///  If there is an assigned input parameter,  returns the parameter instance. Otherwise, returns null.
        /// </summary>
        Parameter InputParameter { get; }

        /// <summary>
        ///  Retrieve a collection of calculations which should be applied ABOVE this slicer
        /// </summary>
        CalculatedMemberCollection CalculationsAbove { get; }

        /// <summary>
        ///  Retrieve a collection of calculations which should be applied BELOW this slicer
        /// </summary>
        CalculatedMemberCollection CalculationsBelow { get; }

        /// <summary>
        ///  Gets the dimensional scope definition.
        ///  Retrieve collection of dimension members that defines the scope of this slicer.
        ///  The "scope' property collection returned this property represents a list of dimensions + members to subset
        ///  the measure with:
        ///  for example, in a measure "Orders", you might have dimensions like Location (continent, region, countrey,
        /// state, city),
        ///  Product (brand, category, group) and others like Channel etc.  if 'scope' contains North America.All from
        /// the Location dimension
        ///  and A.All from the Channel dimension then only orders from internet in North America will be taken under
        /// consideration.
        ///  The dimensional scope is defined as zero or more dimension + their sliced members which are used when this
        ///  slicer is applied as a measure.
        /// </summary>
        DimensionReadOnlyCollection DimensionalScope { get; }

        /// <summary>
        ///  The where condition in the scope of this slicer, if exists.
        /// </summary>
        SlicerCollection Scope { get; }

        /// <summary>
        ///  Gets a collection of members which should be excluded from results.
        ///  This enables easy exlusion of members from results on the 
        ///  client (outside the scope of the generated sql query)
        /// </summary>
        MemberCollection MembersToExclude { get; set; }

        /// <summary>
        ///  Can this slicer change its data source
        ///  All slicers created for a generic database allow would
        ///  allow to do that, while Hierarichal Slicers are
        ///  context and measure sensitive and therefor they cannot
        ///  change thier datasource
        /// </summary>
        bool CanChangeDataSource { get; }
 
        #region ParameterAssigned
        /// <summary>
        /// method delegate.
        /// </summary>
        event ParameterAssignmentEventHandler ParameterAssigned;

        /// <summary>
        /// method delegate.
        /// </summary>
        event ParameterEventHandler ParameterUnassigned;

        /// <summary>
        /// method delegate.
        /// </summary>
        event ParameterValueModifiedEventHandler ParameterValueInsertedTo;

        /// <summary>
        /// method delegate.
        /// </summary>
        event ParameterValueModifiedEventHandler ParameterValueRemovedFrom;

        /// <summary>
        /// method delegate.
        /// </summary>
        event ParameterValueModifiedEventHandler ParameterValueAppendedTo;
        #endregion
    }
}
