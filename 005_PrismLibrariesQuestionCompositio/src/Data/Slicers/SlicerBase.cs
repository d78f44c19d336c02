/*
 * Provides the shared base for slicers: parameterized objects whose assigned parameter values
 * determine a dimension, a set of levels and, when queried, a list of members. Subclasses supply
 * the parameter set and work out dimensionality and levels, while the base caches those results
 * lazily and clears them whenever a parameter's assignment or values change, then re-validates and
 * forwards the event. Invalidate decides validity by matching the assigned parameters against the
 * configurations registered under the slicer's Name, and it pushes any change up to the owners of
 * the parameters holding this slicer. Evaluation builds a Query with the slicer as the only row
 * section plus any scope slicers, runs it on the data source's connection, and gathers the
 * returned members into a MemberSlicer. The remaining members clone the slicer, render it as an
 * expression, move it to another data source, or migrate it by first evaluating it into explicit
 * members.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Xml;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.Tools;
using StringCollection = System.Collections.Specialized.StringCollection;

namespace Prism.Libraries.QuestionComposition.Data.Slicers
{

public abstract class SlicerBase : ISlicer, IParameterized, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, IDisposable, IDictionaryElement, IMigrationCapable, IQuery
{
	#region Fields

	/// <summary>
	/// Cached result of DetermineSlicerDimensionality; null means not yet computed, and the
	/// parameter handlers and ChangeDataSourceX reset it to null so the next read recomputes it.
	/// </summary>
	IDimension dimensionality;
	/// <summary>
	/// Fallback data source, returned by the DataSource property only when Dimensionality is null;
	/// parameter changes and ChangeDataSourceX clear it.
	/// </summary>
	DataSource dataSource;
	/// <summary>
	/// Names of the parameters whose changes invalidate the cached dimensionality; filled together
	/// with the other two name lists on the first read of Parameters.
	/// </summary>
	StringCollection parametersThatDefineDimensionality;
	StringCollection parametersThatDefineLevels;
	StringCollection parametersThatDefineScope;
	bool suppressParameterEvents;
	bool isValid;
	ILevelEnumerator migrationLevels;
	MigrationPurpose migrationPurpose;
	SlicerCollection migrationScope;
	DimensionLinkCollection migrationDimensionLinks;
	protected string uniqueID;
	/// <summary>
	/// Last levels computed by GetLevels, or the value given to SetLevels; parameter changes reset
	/// it to null.
	/// </summary>
	protected LevelReadOnlyCollection levels;
	/// <summary>
	/// Parameters that hold this slicer as a value; Invalidate walks it to re-validate their owners
	/// when this slicer's validity flips.
	/// </summary>
	OwnerParameterReadOnlyCollection ownerParameters = new OwnerParameterReadOnlyCollection();

	#endregion

	#region Overridable/Abstract Methods

	protected virtual bool CheckValidityBeforeDeterminingLevels
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Subclass hooks: InitializeParameters is called once by the Parameters getter, the three name
	/// lists are fetched in the same step, DetermineSlicerDimensionality feeds the lazy
	/// Dimensionality property and DetermineSlicerLevels is called on every GetLevels.
	/// </summary>
	protected abstract ParameterDictionary InitializeParameters();
	protected abstract StringCollection GetParametersThatDefineDimensionality();
	protected abstract StringCollection GetParametersThatDefineLevels();
	protected abstract StringCollection GetParametersThatDefineScope();
	protected abstract IDimension DetermineSlicerDimensionality();
	protected abstract DataSource DetermineSlicerDataSource();
	protected abstract LevelDictionary DetermineSlicerLevels();

	public abstract Parameter InputParameter { get; }
	public abstract string Name { get; }

	#endregion

	#region Overridable Event-Raising Methods

	/// <summary>
	/// Each parameter handler follows the same order: drop the dimensionality cache only if the
	/// changed parameter is one that defines it, always drop the levels and data source caches,
	/// re-validate, and only then raise the public event so subscribers see the updated state. The
	/// Contains check depends on the Parameters getter having run, since that is where the name
	/// list is filled.
	/// </summary>
	protected virtual void OnParameterAssigned(Parameter sender, ParameterAssignmentEventArgs e)
	{
		if (parametersThatDefineDimensionality.Contains(sender.Name))
			dimensionality = null;

		levels = null;
		dataSource = null;
		Invalidate();
		ParameterAssignedEvent.Raise(sender, e);
	}

	protected virtual void OnParameterUnassigned(Parameter sender, ParameterEventArgs e)
	{
		if (parametersThatDefineDimensionality.Contains(sender.Name))
			dimensionality = null;

		levels = null;
		dataSource = null;
		Invalidate();
		ParameterUnassignedEvent.Raise(sender, e);
	}

	protected virtual void OnParameterValueRemovedFrom(Parameter sender, ParameterValueModifiedEventArgs e)
	{
		if (parametersThatDefineDimensionality.Contains(sender.Name))
			dimensionality = null;

		levels = null;
		dataSource = null;
		Invalidate();
		ParameterValueRemovedFromEvent.Raise(sender, e);
	}

	protected virtual void OnParameterValueInsertedTo(Parameter sender, ParameterValueModifiedEventArgs e)
	{
		if (parametersThatDefineDimensionality.Contains(sender.Name))
			dimensionality = null;

		levels = null;
		dataSource = null;
		Invalidate();
		ParameterValueInsertedToEvent.Raise(sender, e);
	}

	protected virtual void OnParameterValueAppendedTo(Parameter sender, ParameterValueModifiedEventArgs e)
	{
		if (parametersThatDefineDimensionality.Contains(sender.Name))
			dimensionality = null;

		levels = null;
		dataSource = null;
		Invalidate();
		ParameterValueAppendedToEvent.Raise(sender, e);
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// The setters below overwrite the cached values directly and skip the invalidation done by the
	/// parameter handlers.
	/// </summary>
	internal void SetDataSource(DataSource dataSource)
	{
		this.dataSource = dataSource;
	}

	internal virtual void SetDimensionality(IDimension dimension)
	{
		this.dimensionality = dimension;
	}

	internal void SetLevels(LevelReadOnlyCollection levels)
	{
		this.levels = levels;
	}

	internal void SuppressParameterEvents(bool suppress)
	{
		this.suppressParameterEvents = suppress;
	}

	#endregion

    #region Static Methods

    /// <summary>
    /// Builds a query with one row section holding only the given slicer; each scope slicer is
    /// added to the query scope in order, and a null scope adds none. The query is bound to the
    /// slicer's DataSource, so that must resolve to the intended source before the call.
    /// </summary>
    protected static Query CreateQuery(ISlicer slicer, SlicerCollection scope)
    {
        Query query = new Query(slicer.DataSource);
        if (scope != null)
            for (int i = 0; i < scope.Count; i++)
                query.Scope.Add(scope[i]);
        QuerySection row = new QuerySection();
        row.Slicers.Add(slicer);
        query.Rows.Add(row);
        return query;
    }

    /// <summary>
    /// Runs the query from CreateQuery through a command created on the slicer's data source
    /// connection and returns the open reader; the caller has to read and close it.
    /// </summary>
    protected static UalDataReader CreateDataReader(ISlicer slicer, SlicerCollection scope)
    {
        Query query = CreateQuery(slicer, scope);
        UalCommand command = slicer.DataSource.ParentConnection.CreateCommand();
        return command.ExecuteReader(query);
    }

    /// <summary>
    /// Follows the chain of input parameters until it reaches a slicer whose input parameter is
    /// absent or unassigned. For example, if A's input holds B and B's input holds C with nothing
    /// assigned, the call on A recurses to B, then C, and returns C. A slicer without an input
    /// parameter is its own root.
    /// </summary>
    public static ISlicer GetRootSlicer(ISlicer slicer)
    {
        PrismNullArgumentException.VerifyNotNull(slicer, "slicer");
        if (slicer.InputParameter == null || !slicer.InputParameter.IsAssigned)
            return slicer;
        return GetRootSlicer(slicer.InputParameter.Value.AsIAssignable as ISlicer);
    }

    #endregion	

    #region ISerializable Members

    /// <summary>
    /// Both overloads hand the work to a new SlicerWriter; this one returns the result as a string,
    /// the other writes straight into the supplied XmlTextWriter.
    /// </summary>
    public string Serialize(SerializationContext context, SerializationType type)
    {
        SlicerWriter writer = new SlicerWriter();
        return writer.Write(this, context, type);
    }

    public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
    {
        SlicerWriter writer = new SlicerWriter();
        writer.Write(this, xtw, context, type);
    }

    #endregion

    #region IValidatable Members

    /// <summary>
    /// Recomputes isValid from scratch and reports only a change, so calling it repeatedly is cheap
    /// for listeners. The configuration list is looked up by this slicer's Name, which must be
    /// registered there.
    /// </summary>
    public void Invalidate()
    {


        bool stateBeforeValidation = isValid;

        // The configurations for this slicer type; each lists the parameters it requires and the
        // type each one must hold.
        ParElementInfo info = UAL.AllSlicers[this.Name];
        ParElementParameterConfiguration currentConfig = null;
        // Counting assigned parameters lets the search skip every configuration with a different
        // number of parameters, so a configuration matches only when exactly its parameters are
        // assigned.
        int assignedParameterCount = 0;
        for (int i = 0; i < this.Parameters.Count; i++)
            if (this.Parameters[i].IsAssigned)
                assignedParameterCount++;

        //Find correct config        
        for (int j = 0; j < info.ParameterConfigurations.Count && currentConfig == null; j++)
        {
            // Example: with two assigned parameters and configurations of sizes 1, 2 and 2, the
            // first size-2 configuration is tried; if one of its parameters is unassigned or holds
            // a value of the wrong type it is dropped and the second size-2 configuration is
            // tried. The loop stops at the first full match.
            if (info.ParameterConfigurations[j].Parameters.Count == assignedParameterCount)
            {
                currentConfig = info.ParameterConfigurations[j];
                for (int k = 0; k < info.ParameterConfigurations[j].Parameters.Count; k++)
                {
                    ParameterInfo paramInfo = info.ParameterConfigurations[j].Parameters[k];
                    if (!this.Parameters[paramInfo.ParameterizedParameterName].IsAssigned)
                    {
                        currentConfig = null;
                        break;
                    }
                    if (!paramInfo.Type.DoesMatch(
                        this.Parameters[paramInfo.ParameterizedParameterName].Value.AsIAssignable))
                    {
                        currentConfig = null;
                        break;
                    }
                }
            }
        }



        //Determine current validity
        this.isValid = currentConfig != null;
        if (this.isValid)
        {
            // A matching shape is not enough: every value in the chosen configuration must itself
            // report IsValid, so one invalid nested element makes the whole slicer invalid. The
            // value is cast to IValidatable unchecked, so configured parameters must hold
            // validatable values.
            for (int i = 0; i < currentConfig.Parameters.Count; i++)
            {
                if (!((IValidatable)
                    this.Parameters[currentConfig.Parameters[i].ParameterizedParameterName].Value.AsIAssignable).IsValid)
                {
                    this.isValid = false;
                    break;
                }
            }
        }


        // Only a flip raises the event and re-validates owners, which keeps the validity change
        // moving up through nested slicers without repeated notifications when nothing changed.
        if (this.isValid != stateBeforeValidation)
        {
            OnValidStateChangedEvent.Raise(this, EventArgs.Empty);
            for (int i = 0; i < this.ownerParameters.Count; i++)
                ownerParameters[i].Owner.Invalidate();
        }
    }

    /// <summary>
    /// Gets value which indicates whether or not the object is valid for use.
    /// </summary>
    public virtual bool IsValid
    {
        get
        {
            return this.isValid;
        }
    }

    /// <summary>
    /// Backing store for OnValidStateChanged; the public event's add and remove go straight to it.
    /// </summary>
    private WeakEvent<EventArgs> OnValidStateChangedEvent =
        new WeakEvent<EventArgs>("OnValidStateChanged");

    /// <summary>
    /// Specifies handler for the OnValidStateChanged event.
    /// </summary>
    public event EventHandler OnValidStateChanged
    {
        add { OnValidStateChangedEvent.Add(value); }
        remove { OnValidStateChangedEvent.Remove(value); }
    }

    #endregion

    #region IAssignable Members

    /// <summary>
    /// The explicit interface clones call the public virtual DeepClone overloads, so subclass
    /// overrides also apply when cloning through IAssignable.
    /// </summary>
    IAssignable IAssignable.DeepClone()
    {
        return DeepClone();
    }

    IAssignable IAssignable.DeepClone(bool keepID)
    {
        return DeepClone(keepID);
    }

    /// <summary>
    /// A slicer reports both value-type flags at once, combined with a bitwise OR.
    /// </summary>
    public ParameterValueTypes GetValueType()
    {
        return ParameterValueTypes.Slicer | ParameterValueTypes.SlicerExpression;
    }

    /// <summary>
    /// Gets / Sets unique ID of slicer
    /// </summary>
	public string UniqueID
	{
		get
		{
			// The ID is created lazily as a new GUID string on first read and then stays fixed
			// unless the setter replaces it; Key and the GUID-based default in Aggregate depend on
			// this.
			if (uniqueID == null)
				uniqueID = Guid.NewGuid().ToString();
			return uniqueID;
		}
        set
        {
            this.uniqueID = value;
        }
    }

    OwnerParameterReadOnlyCollection IAssignable.OwnerParameters
    {
        get
        {
            return ownerParameters;
        }
    }

    #endregion

    #region Other Methods

    /// <summary>
    /// Pushes the dimensional scope down through nested values: for each assigned parameter it
    /// looks at every value, replaces a calculated member with the root object of its formula,
    /// hands slicers to their own public ApplyDimensionalScope, and recurses into any other
    /// parameterized value. Values that are neither are ignored.
    /// </summary>
    private void ApplyDimensionalScope(IParameterized parameterized, IDimensionEnumerator dimensions)
    {
        for (int j = 0; j < parameterized.Parameters.Count; j++)
        {
            Parameter parameter = parameterized.Parameters[j];
            if (parameter.IsAssigned)
            {
                AssignableReadOnlyDictionary assignableDictionary = parameter.Value.AsReadOnlyDictionary;
                for (int i = 0; i < assignableDictionary.Count; i++)
                {
                    IAssignable assignable = assignableDictionary[i];
                    if (assignable is CalculatedMember)
                    {
                        CalculatedMember calculatedMember = assignable as CalculatedMember;
                        assignable = calculatedMember.Formula.NumericExpressionRootObject as IAssignable;
                    }

                    if (assignable is IParameterized)
                    {
                        if (assignable is ISlicer)
                        {
                            ISlicer slicer = assignable as ISlicer;
                            slicer.ApplyDimensionalScope(dimensions);
                        }
                        else
                        {
                            this.ApplyDimensionalScope(assignable as IParameterized, dimensions);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves an element tree onto the target data source. Parameterized elements are changed in
    /// place: every parameter is reassigned with the converted values and the same object is
    /// returned. Members, levels and dimensions are replaced by their matches in the target, and
    /// any other element is deep-cloned. A missing match throws InvalidOperationException.
    /// </summary>
    private IAssignable ChangeDataSourceX(IAssignable assignable, DataSource dataSource)
    {
        IAssignable newAssignable = null;
        if (assignable is IParameterized)
        {
            IParameterized assignableAsParameterized = (assignable as IParameterized);
            for (int i = 0; i < assignableAsParameterized.Parameters.Count; i++)
            {
                AssignableReadOnlyDictionary assignableDictionary =
                   assignableAsParameterized.Parameters[i].Value.AsReadOnlyDictionary;
                AssignableCollection newAssignableCollection =
                    new AssignableCollection();
                for (int j = 0; j < assignableDictionary.Count; j++)
                {
                    // The recursion runs depth-first, so nested slicers and their members are
                    // converted before the parent parameter is reassigned.
                    newAssignableCollection.Add(ChangeDataSourceX(assignableDictionary[j], dataSource));
                }
                assignableAsParameterized.Parameters[i].Assign(newAssignableCollection);
            }
            // Clearing the cached dimensionality and data source forces both to be recomputed from
            // the new parameter values; for a MemberSlicer the explicit dimension is cleared as
            // well.
            if (assignableAsParameterized is SlicerBase)
            {
                SlicerBase newSlicer = (assignableAsParameterized as SlicerBase);
                newSlicer.dimensionality = null;
                newSlicer.dataSource = null;

                if (assignableAsParameterized is MemberSlicer)
                    (assignableAsParameterized as MemberSlicer).explicitDimension = null;
            }
            newAssignable = assignable;
        }
        else if (assignable is IMember)
        {
            IMember member = (assignable as IMember);
            // An unreal dimension found for the member's level type takes precedence over the
            // identical dimension, and only when neither exists does the call fail.
            IDimension dimension = dataSource.FindIdenticalDimension(member.ParentDimension);
            IDimension unrealDim = dataSource.FindUnrealDimension(dimension, member.ParentLevel.LevelType);
            if (unrealDim != null)
                dimension = unrealDim;
            if (dimension != null)
            {
                // On a non-OLAP target a member carrying date-time information is rebuilt from its
                // DateTime value on the matching time dimension, not copied by name.
                if (!dataSource.ParentConnection.IsOlap &&
                    member.HasDateTimeInfo)
                {
                    newAssignable = Member.CreateDateTimeMember(
                        dataSource, (ITimeDimension)dimension, member.DateTimeInfo.AsDateTime);
                }
                else
                {
                    if (member.ParentLevel.LevelType != LevelTypes.Measures_Level)
                    {
                        // The naming form depends on the direction of the move, where
                        // this.DataSource is the source of the slicer being changed. For example,
                        // going from a database to an OLAP source, a member named Bikes on a
                        // dimension named Product becomes Product.[Bikes]; going from OLAP to a
                        // database the member's caption is used; between two sources of the same
                        // kind the name is kept.
                        if (!dataSource.ParentConnection.IsOlap &&
                            this.DataSource.ParentConnection.IsOlap)
                        {
                            // move to database from olap
                            newAssignable = Member.CreateRegularMember(
                                dataSource, dimension, member.Caption);
                        }
                        else if (dataSource.ParentConnection.IsOlap &&
                            !this.DataSource.ParentConnection.IsOlap)
                        {
                            // move to olap from database
                            newAssignable = Member.CreateRegularMember(
                                dataSource,
                                dimension,
                                dimension.Name + ".[" + member.Name + "]");
                        }
                        else
                        {
                            // between databases or OLAP cubes
                            newAssignable = Member.CreateRegularMember(
                                dataSource, dimension, member.Name);
                        }
                    }
                    else
                    {
                        // Measure members are refused; the message carries the element's type
                        // name.
                        throw new InvalidOperationException(assignable.GetType().FullName);
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("Dimension not found.");
            }
        }
        else if (assignable is ILevel)
        {
            ILevel level = (assignable as ILevel);
            IDimension matchingDimension = dataSource.FindIdenticalDimension(level.ParentDimension);
            if (matchingDimension != null)
            {
                // The level is matched by ordinal position in the target's identical dimension, so
                // both dimensions must share the same level layout.
                newAssignable = matchingDimension.Levels[level.Ordinal];
            }
            else
            {
                throw new InvalidOperationException("Dimension not found.");
            }
        }
        else if (assignable is IDimension)
        {
            IDimension dimension = (assignable as IDimension);

            newAssignable = dataSource.FindIdenticalDimension(dimension);
            if (newAssignable == null)
            {
                throw new InvalidOperationException("Dimension not found.");
            }
        }
        else
        {
            newAssignable = assignable.DeepClone();
        }
        return newAssignable;
    }

    #endregion

    #region ISlicer Members

    /// <summary>
    /// Resets the dimensional scope to a new empty collection before anything else, so with
    /// UseDimensionalScope off the slicer ends up with no scope at all. Dimensions are added once
    /// each, checked by UniqueName, and then pushed into nested slicers. An invalid slicer returns
    /// early and keeps its old scope.
    /// </summary>
    public void ApplyDimensionalScope(IDimensionEnumerator dimensions)
    {
        if (dimensions == null)
            throw new ArgumentNullException("dimensions");
        if (!this.IsValid)
            return;
        this.dimensionalScope = new DimensionReadOnlyCollection();
        if (this.useDimensionalScope)
        {
            for (int i = 0; i < dimensions.Count; i++)
            {
                if (!this.dimensionalScope.Contains(dimensions[i].UniqueName))
                    this.dimensionalScope.Add(dimensions[i]);
            }
            this.ApplyDimensionalScope(this, dimensions);
        }
    }

    /// <summary>
    /// Creates an instance of the same runtime type by name from its own assembly, which needs a
    /// public parameterless constructor. Parameter values are assigned by index, so the new
    /// instance must build its parameters in the same order. The calculation objects are shared,
    /// not copied, and only parameters, calculations, caption and description are carried over.
    /// </summary>
    public virtual ISlicer ShallowClone()
    {
        ISlicer cloneSlicer =
            GetType().Assembly.CreateInstance(GetType().ToString()) as ISlicer;

        for (int i = 0; i < Parameters.Count; i++)
        {
            if (Parameters[i].IsAssigned)
            {
                cloneSlicer.Parameters[i].Assign(
                    Parameters[i].Value.GetValuesWithWrappers);
            }
        }

        for (int i = 0; i < this.CalculationsAbove.Count; i++)
        {
            cloneSlicer.CalculationsAbove.Add(this.CalculationsAbove[i]);
        }

        for (int i = 0; i < this.CalculationsBelow.Count; i++)
        {
            cloneSlicer.CalculationsBelow.Add(this.CalculationsBelow[i]);
        }

        cloneSlicer.Caption = Caption;
        ((SlicerBase)cloneSlicer).Description = Description;

        return cloneSlicer;
    }

    public virtual ISlicer DeepClone()
    {
        return DeepClone(false);
    }

    /// <summary>
    /// Unlike ShallowClone, every parameter value, excluded member and calculation is copied, and
    /// keepID is passed down to every nested clone. keepID copies the raw field, so if the
    /// original's ID was never read the clone gets a fresh GUID on first access.
    /// </summary>
    public virtual ISlicer DeepClone(bool keepID)
    {
        SlicerBase cloneSlicer =
            GetType().Assembly.CreateInstance(GetType().ToString()) as SlicerBase;
        if(keepID)
            cloneSlicer.uniqueID = this.uniqueID;
        for (int i = 0; i < this.Parameters.Count; i++)
        {
            if (Parameters[i].IsAssigned)
            {
                IAssignableEnumerator assignableEnumerator = Parameters[i].Value.GetValuesWithWrappers;
                AssignableCollection newAssignables =
                    new AssignableCollection(assignableEnumerator.Count);
                for (int j = 0; j < assignableEnumerator.Count; j++)
                {
                    newAssignables.Add(assignableEnumerator[j].DeepClone(keepID));
                }
                cloneSlicer.Parameters[i].Value.AssignWithWrappers(newAssignables);
            }
        }
        for (int i = 0; i < this.CalculationsAbove.Count; i++)
        {
            CalculatedMember calc = CalculationsAbove[i];
            // Each calculation is rebuilt from the original's level, unique name, caption and
            // aggregation type, with the clone passed as the slicer argument.
            CalculatedMember newCalc =
                new CalculatedMember(
                calc.ParentLevel,
                calc.UniqueName,
                calc.Caption,
                cloneSlicer,
                calc.AggregationType);
            cloneSlicer.CalculationsAbove.Add(newCalc);
        }
        for (int i = 0; i < this.CalculationsBelow.Count; i++)
        {
            CalculatedMember calc = CalculationsBelow[i];
            CalculatedMember newCalc =
                new CalculatedMember(
                calc.ParentLevel,
                calc.UniqueName,
                calc.Caption,
                cloneSlicer,
                calc.AggregationType);
            cloneSlicer.CalculationsBelow.Add(newCalc);
        }
        for (int i = 0; i < this.MembersToExclude.Count; i++)
        {
            cloneSlicer.MembersToExclude.Add(
                this.MembersToExclude[i].DeepClone(keepID) as IMember);
        }

        cloneSlicer.Caption = Caption;
        cloneSlicer.Description = Description;
        // The scope flag is copied before the scope is applied, because ApplyDimensionalScope
        // reads the flag; if the clone is not yet valid, the call leaves its scope empty.
        cloneSlicer.UseDimensionalScope = this.useDimensionalScope;
        cloneSlicer.ApplyDimensionalScope(this.DimensionalScope);
        return cloneSlicer;
    }

    public virtual MemberSlicer GetMembers()
    {
        return GetMembers(MemberEvaluationMethods.Regular, null);
    }

    public virtual MemberSlicer GetMembers(MemberEvaluationMethods memberEvaluationMethod)
    {
        return GetMembers(memberEvaluationMethod, null);
    }

    public virtual MemberSlicer GetMembers(SlicerCollection scope)
    {
        return GetMembers(MemberEvaluationMethods.Regular, scope);
    }

    /// <summary>
    /// Evaluates the slicer against its data source and returns the resulting members as an
    /// explicit MemberSlicer, with no duplicate removal. An EmptySlicer anywhere in the scope
    /// returns an empty MemberSlicer before any query runs. WithAggregationBefore puts a Sum
    /// calculation ahead of the members, WithAggregationAfter adds one after them, and Regular adds
    /// none.
    /// </summary>
    public virtual MemberSlicer GetMembers(
        MemberEvaluationMethods memberEvaluationMethod, SlicerCollection scope)
    {
        if (!this.IsValid)
            throw new InvalidOperationException("Cannot perform this operation on an invalid Slicer.");
        Query query = new Query(this.DataSource);
        if (scope != null)
            for (int i = 0; i < scope.Count; i++)
            {
                if (scope[i] is EmptySlicer)
                    return new MemberSlicer();
                query.Scope.Add(scope[i]);
            }
        QuerySection row = new QuerySection();
        row.Slicers.Add(this);
        query.Rows.Add(row);
        UalCommand command = this.DataSource.ParentConnection.CreateCommand();

        UalDataReader reader = command.ExecuteReader(query);
        MemberSlicer members = new MemberSlicer();
        switch (memberEvaluationMethod)
        {
            case MemberEvaluationMethods.WithAggregationBefore:
                SumFunction sumFunction = new SumFunction();
                sumFunction.Parameters["Of"].Assign(this);
                // The formula text refers to this slicer by its UniqueID, for example Sum([abc])
                // for the ID abc, and the caption here is "Sum of " plus the caption, while the
                // after-variant wraps the caption in parentheses.
                CalculatedMember calc = this.Dimensionality.CreateCalculatedMember(
                    "Sum of " + this.caption);
                CalculationFormula formula =
                    new CalculationFormula(
                    this.Dimensionality, "Sum([" + this.UniqueID + "])", sumFunction);
                calc.Formula = formula;
                members.Parameters[0].Value.Append(calc);
                break;
        }
        while (reader.Read())
        {
            // Only the first foreground member of each row is taken, because the query has a
            // single row section holding this slicer.
            members.Parameters[0].Value.Append(reader.ForegroundMembers[0]);
        }
        reader.Close();
        if (memberEvaluationMethod == MemberEvaluationMethods.WithAggregationAfter)
        {
            SumFunction sumFunction = new SumFunction();
            sumFunction.Parameters["Of"].Assign(this);
            CalculatedMember calc = this.Dimensionality.CreateCalculatedMember(
                "Sum of (" + this.caption + ")");
            CalculationFormula formula =
                new CalculationFormula(
                this.Dimensionality, "Sum([" + this.UniqueID + "])", sumFunction);
            calc.Formula = formula;
            members.Parameters[0].Value.Append(calc);
        }
        return members;
    }

    /// <summary>
    /// The overloads fill in defaults and narrow down to the four-argument form: Sum as the
    /// aggregation, a new GUID string as the caption, and the slicer's last level.
    /// </summary>
    public CalculatedMember Aggregate()
    {
        if (!this.IsValid)
            throw new InvalidOperationException("Cannot perfrom this operation on an invalid Slicer.");
        return Aggregate(AggregationTypes.Sum, System.Guid.NewGuid().ToString());
    }

    public CalculatedMember Aggregate(string caption)
    {
        if (!this.IsValid)
            throw new InvalidOperationException("Cannot perfrom this operation on an invalid Slicer.");
        return Aggregate(AggregationTypes.Sum, caption);
    }

    public CalculatedMember Aggregate(AggregationTypes aggregationType, string caption)
    {
        if (!this.IsValid)
            throw new InvalidOperationException("Cannot perfrom this operation on an invalid Slicer.");
        return Aggregate(aggregationType, caption, null);
    }

    public CalculatedMember Aggregate(AggregationTypes aggregationType, string caption, ILevel parentLevel)
    {
        if (caption == null)
            throw new ArgumentNullException("caption");
        if (!this.IsValid)
            throw new InvalidOperationException("Cannot perfrom this operation on an invalid Slicer.");
        // GetLevels sorts by ordinal, so the default parent level is the one with the highest
        // ordinal.
        if (parentLevel == null)
        {
            LevelReadOnlyCollection levels = this.GetLevels();
            parentLevel = levels[levels.Count - 1];
        }
        return new CalculatedMember(parentLevel, caption, this, aggregationType);
    }

    public CalculatedMember Count(IDimension measuresDimension)
    {
        return Count(measuresDimension, null);
    }

    /// <summary>
    /// Builds a Count calculation on the first level of the given measure dimension; any other
    /// dimension type is refused, and a null caption falls back to "Count Measure".
    /// </summary>
    public CalculatedMember Count(IDimension measuresDimension, string caption)
    {
        if (measuresDimension == null)
            throw new ArgumentNullException("measuresDimension");
        if (measuresDimension.DimensionType != DimensionTypes.Measure)
            throw new ArgumentException("Specified dimension must be of type 'DimensionTypes.Measure'.");
        if (caption == null)
            caption = "Count Measure";
        return new CalculatedMember(measuresDimension.Levels[0], caption, this, AggregationTypes.Count);
    }

    /// <summary>
    /// Always recomputes from DetermineSlicerLevels instead of reusing the cached field, and stores
    /// the result sorted by ordinal. When nothing is found the field is set to an empty collection
    /// and a separate empty collection is returned.
    /// </summary>
    public LevelReadOnlyCollection GetLevels()
    {
        this.levels = new LevelReadOnlyCollection();

        LevelDictionary levelDic = DetermineSlicerLevels();
        if (levelDic.Count > 0)
        {
            DataSource dataSource = levelDic[0].ParentDimension.ParentDataSource;
            LevelReadOnlyCollection levelsNotSorted = new LevelReadOnlyCollection();
            for (int i = 0; i < levelDic.Count; i++)
                levelsNotSorted.Add(levelDic[i]);
            LevelReadOnlyCollection sortedLevels = levelsNotSorted.SortByOrdinal();
            this.levels = sortedLevels;
            return sortedLevels;
        }
        else
        {
            return new LevelReadOnlyCollection();
        }
    }

    public List<MeasuredValue> GetMeasuredValues()
    {
        return new List<MeasuredValue>();
    }

    /// <summary>
    /// Returns this slicer unchanged when the target is the same object as the current source;
    /// otherwise the conversion changes this slicer in place and returns it cast to ISlicer.
    /// </summary>
    public ISlicer ChangeDataSource(DataSource dataSource)
    {
        if (dataSource == this.DataSource)
            return this;
        return ChangeDataSourceX(this, dataSource) as ISlicer;
    }

    object tag;
    public object Tag { get { return tag; } set { tag = value; } }

    #endregion

    #region ISlicer Public Properties

    /// <summary>
    /// The base only looks down the input chain, and a slicer with no assigned input reports false;
    /// subclasses may override to detect the empty case themselves.
    /// </summary>
    public virtual bool ContainsEmptySlicer
    {
        get
        {
            if (InputParameter != null && InputParameter.IsAssigned)
            {
                // So long as the InputParameter's value can be cast to a slicer, it's safe because of the parameterization rules.
                ISlicer inputSlicer = (ISlicer)InputParameter.Value.AsIAssignable;
                return inputSlicer.ContainsEmptySlicer;
            }
            else
            {
                return false;
            }
        }
    }

    CalculatedMemberCollection calculationsAbove = new CalculatedMemberCollection();
    public CalculatedMemberCollection CalculationsAbove
    {
        get
        {
            return this.calculationsAbove;
        }
    }

    CalculatedMemberCollection calculationsBelow = new CalculatedMemberCollection();
    public CalculatedMemberCollection CalculationsBelow
    {
        get
        {
            return this.calculationsBelow;
        }
    }

    string caption = string.Empty;
    public string Caption
    {
        get
        {
            return this.caption;
        }
        set
        {
            this.caption = value;
        }
    }

    string description;
    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    /// <summary>
    /// Computed on first read and cached; if DetermineSlicerDimensionality returns null, it is
    /// called again on the next read.
    /// </summary>
    public IDimension Dimensionality
    {
        get
        {
            if (this.dimensionality == null)
            {
                this.dimensionality = DetermineSlicerDimensionality();
            }
            return this.dimensionality;
        }
    }

    /// <summary>
    /// The dimension's own data source wins; the stored field is used only when no dimensionality
    /// can be determined.
    /// </summary>
    public DataSource DataSource
    {
        get
        {
            IDimension dimension = this.Dimensionality;
            if (dimension != null)
                return dimension.ParentDataSource;
            return dataSource;
        }
    }

    SlicerCollection slicerScope = new SlicerCollection();
    public SlicerCollection Scope
    {
        get
        {
            return slicerScope;
        }
    }

    /// <summary>
    /// Rebuilt by ApplyDimensionalScope; it holds each dimension once, keyed by UniqueName.
    /// </summary>
    DimensionReadOnlyCollection dimensionalScope = new DimensionReadOnlyCollection();
    public virtual DimensionReadOnlyCollection DimensionalScope
    {
        get
        {
            return this.dimensionalScope;
        }
    }

    MemberCollection membersToExclude;
    public MemberCollection MembersToExclude
    {
        get
        {
            // Created lazily, so setting null simply yields a new empty collection on the next
            // read.
            if (membersToExclude == null)
                this.membersToExclude = new MemberCollection();
            return membersToExclude;
        }
        set
        {
            membersToExclude = value;
        }
    }

    bool useDimensionalScope = true;
    public bool UseDimensionalScope
    {
        get
        {
            return this.useDimensionalScope;
        }
        set
        {
            this.useDimensionalScope = value;
        }
    }

    /// <summary>
    /// Gets value which indicates whether or not this Slicer can be translated to
    /// a common SQL server.
    /// </summary>
    public virtual bool CanChangeDataSource
    {
        // Runs a trial translation of this slicer onto a placeholder table named "dummy" and
        // reports whether the outcome is a simple table. It uses the first level of the first
        // measure dimension of the data source, so that source must have at least one measure
        // dimension.
        get
        {
            SqlTable table = new SqlTable("dummy", "dummy");
            table.IsBaseTable = true;
            TranslationData tData = new TranslationData(table);
            tData.MeasuresLevel = this.DataSource.MeasureDimensions[0].Levels[0];
            // The table is nested once before the dimension columns are added and once after, so
            // the slicer is applied to a wrapped query, not to the base table itself.
            table = SqlTable.NestTable(table.Clone());
            Helpers.AddDimensionColumns(this.Dimensionality, table, tData);
            table = SqlTable.NestTable(table);
            SlicerTranslationInfo tInfo = SlicerTranslator.ApplySlicer(this, null, table, tData);

            return tInfo.IsSimpleTable;
        }
    }

    #endregion

    #region Event Members

    /// <summary>
    /// Each public event below stores its handlers in its own WeakEvent field and is raised only
    /// from the matching protected On... handler.
    /// </summary>
    private WeakEvent<ParameterAssignmentEventArgs> ParameterAssignedEvent =
        new WeakEvent<ParameterAssignmentEventArgs>("ParameterAssigned");
    public event ParameterAssignmentEventHandler ParameterAssigned
    {
        add { ParameterAssignedEvent.Add(value); }
        remove { ParameterAssignedEvent.Remove(value); }
    }

    private WeakEvent<ParameterEventArgs> ParameterUnassignedEvent =
        new WeakEvent<ParameterEventArgs>("ParameterUnassigned");
    public event ParameterEventHandler ParameterUnassigned
    {
        add { ParameterUnassignedEvent.Add(value); }
        remove { ParameterUnassignedEvent.Remove(value); }
    }

    private WeakEvent<ParameterValueModifiedEventArgs> ParameterValueInsertedToEvent =
        new WeakEvent<ParameterValueModifiedEventArgs>("ParameterValueInsertedTo");
    public event ParameterValueModifiedEventHandler ParameterValueInsertedTo
    {
        add { ParameterValueInsertedToEvent.Add(value); }
        remove { ParameterValueInsertedToEvent.Remove(value); }
    }

    private WeakEvent<ParameterValueModifiedEventArgs> ParameterValueRemovedFromEvent =
        new WeakEvent<ParameterValueModifiedEventArgs>("ParameterValueRemovedFrom");
    public event ParameterValueModifiedEventHandler ParameterValueRemovedFrom
    {
        add { ParameterValueRemovedFromEvent.Add(value); }
        remove { ParameterValueRemovedFromEvent.Remove(value); }
    }

    private WeakEvent<ParameterValueModifiedEventArgs> ParameterValueAppendedToEvent =
        new WeakEvent<ParameterValueModifiedEventArgs>("ParameterValueAppendedTo");
    public event ParameterValueModifiedEventHandler ParameterValueAppendedTo
    {
        add { ParameterValueAppendedToEvent.Add(value); }
        remove { ParameterValueAppendedToEvent.Remove(value); }
    }

    #endregion

    #region IMigrationCapable Methods

    /// <summary>
    /// The three Migrate overloads accept only intra-portal migration and need a valid slicer. Each
    /// one first evaluates the slicer into explicit members, using the given scope, and migrates
    /// that MemberSlicer, so the result is a fixed member list rather than the slicer's own
    /// definition.
    /// </summary>
    public virtual IAssignable Migrate(
        DimensionLinkCollection dimensionLinks, ILevelEnumerator levels, SlicerCollection scope, MigrationPurpose purpose)
    {
        if (purpose != MigrationPurpose.IntraPortalMigration)
            throw new NotImplementedException(purpose.ToString());
        if (!IsValid)
            throw new InvalidOperationException("Cannot perform this operation on an invalid slicer.");
        return GetMembers(MemberEvaluationMethods.Regular, scope).Migrate(dimensionLinks, levels, scope, purpose);
    }

    public virtual IAssignable Migrate(
        DimensionLinkCollection dimensionLinks, DataSource targetDataSource, SlicerCollection scope, MigrationPurpose purpose)
    {
        if (purpose != MigrationPurpose.IntraPortalMigration)
            throw new NotImplementedException(purpose.ToString());
        if (!IsValid)
            throw new InvalidOperationException("Cannot perform this operation on an invalid slicer.");
        return GetMembers(MemberEvaluationMethods.Regular, scope).Migrate(dimensionLinks, targetDataSource, scope, purpose);
    }

    public virtual IAssignable Migrate(
        DimensionLinkCollection dimensionLinks, IDimension targetDimension, SlicerCollection scope, MigrationPurpose purpose)
    {
        if (purpose != MigrationPurpose.IntraPortalMigration)
            throw new NotImplementedException(purpose.ToString());
        if (!IsValid)
            throw new InvalidOperationException("Cannot perform this operation on an invalid slicer.");
        return GetMembers(MemberEvaluationMethods.Regular, scope).Migrate(dimensionLinks, targetDimension, scope, purpose);
    }

    /// <summary>
    /// Returns a failure result when the slicer is invalid or when exactly one of the two
    /// dimensions is a time dimension. After those checks it defers to the slicer in the input
    /// parameter, so the answer comes from the root of the input chain.
    /// </summary>
    public virtual MigrationTestResult TestMigration(IDimension dimension)
    {
        if (dimension == null)
            throw new ArgumentNullException("dimension");
        if (!this.IsValid)
            return MigrationTestResult.CannotMigrate_InvalidUalElement;
        if (Dimensionality is ITimeDimension && dimension is ITimeDimension)
        {
            LevelReadOnlyCollection levels = GetLevels();
            for (int i = 0; i < levels.Count; i++)
            {
                ILevel level = levels[i];
                ILevel targetLevel = dimension.Levels[level.Ordinal];
            }
        }
        else if (Dimensionality is ITimeDimension || dimension is ITimeDimension)
        {
            return MigrationTestResult.CannotMigrate_NotATimeDimension;
        }
        if (InputParameter != null && InputParameter.IsAssigned)
        {
            return (InputParameter.Value.AsIAssignable as ISlicer).TestMigration(dimension);
        }
        return MigrationTestResult.CanMigrate;
    }

    #endregion

    #region ISqlGeneratable Methods

    /// <summary>
    /// Same row layout as CreateQuery, but uses this slicer's own Scope and copies PagingInfo into
    /// a new instance, so later changes to the slicer's paging do not reach an already built query.
    /// </summary>
    public Query GetQueryObject()
    {
        if (!this.IsValid)
            throw new InvalidOperationException("Cannot perform this operation on an invalid Slicer.");
        Query query = new Query(this.DataSource);
        if (Scope != null)
            for (int i = 0; i < Scope.Count; i++)
                query.Scope.Add(Scope[i]);
        QuerySection row = new QuerySection();
        row.Slicers.Add(this);
        query.Rows.Add(row);
        if (this.PagingInfo != null)
            query.PagingInfo = new PagingInfo(this.PagingInfo.RowCount, this.PagingInfo.RowOffset);
        return query;
    }

    /// <summary>
    /// Collects the first tuple element of every row, keeping only the first occurrence of each
    /// UniqueID in reading order. With no rows the returned MemberSlicer keeps its parameter
    /// unassigned, not assigned to an empty set.
    /// </summary>
    public object GetValue(IDataRowReader dataReader)
    {
        AssignableReadOnlyDictionary members = new AssignableReadOnlyDictionary();
        while (dataReader.MoveNext())
            if (!members.Contains(((IAssignable)dataReader.AsTuple[0]).UniqueID))
                members.Add(dataReader.AsTuple[0]);
        MemberSlicer memberSlicer = new MemberSlicer();
        if (members.Count > 0)
            memberSlicer.Parameters[0].Assign(members);
        return memberSlicer;
    }

    /// <summary>
    /// Same de-duplication as the row-reader overload, but reading the first foreground member of
    /// each UalDataReader row; subclasses may override it.
    /// </summary>
    public virtual object GetValue(UalDataReader dataReader)
    {
        AssignableReadOnlyDictionary members = new AssignableReadOnlyDictionary();
        while (dataReader.Read())
            if (!members.Contains(((IAssignable)dataReader.ForegroundMembers[0]).UniqueID))
                members.Add(dataReader.ForegroundMembers[0]);
        MemberSlicer memberSlicer = new MemberSlicer();
        if (members.Count > 0)
            memberSlicer.Parameters[0].Assign(members);
        return memberSlicer;
    }

    public string GetNativeQueryString()
    {
        return this.GetNativeQueryString(true);
    }

    /// <summary>
    /// Builds the query through GetQueryObject, so an invalid slicer throws here too; the
    /// parameterless overload passes true to include the time level columns.
    /// </summary>
    public string GetNativeQueryString(bool withTimeLevelCols)
    {
        Query query = this.GetQueryObject();
        return query.GetNativeQueryString(withTimeLevelCols);
    }

    public QueryManifest GetManifest()
    {
        return new QueryManifest(this);
    }

    public PagingInfo PagingInfo { get; set; }

    #endregion

    #region IParameterized Members

    public void AssignDefaultsToUnassignedParameters()
    {
    }

    IParameterized IParameterized.DeepClone()
    {
        return this.DeepClone();
    }

    ParameterReadOnlyCollection parameters;
    /// <summary>
    /// Built once on first read: the dictionary from InitializeParameters is copied in its own
    /// order, and that index order is what ShallowClone and DeepClone rely on. The three
    /// defining-name lists are fetched in the same step, so the parameter handlers need this getter
    /// to have run first.
    /// </summary>
    public ParameterReadOnlyCollection Parameters
    {
        get
        {
            if (parameters == null)
            {
                ParameterDictionary dic = InitializeParameters();
                parameters = new ParameterReadOnlyCollection();
                for (int i = 0; i < dic.Count; i++)
                {
                    parameters.Add(dic[i]);
                }
                parametersThatDefineDimensionality = GetParametersThatDefineDimensionality();
                parametersThatDefineLevels = GetParametersThatDefineLevels();
                parametersThatDefineScope = GetParametersThatDefineScope();
            }
            return this.parameters;
        }
    }

    #endregion

    #region IDictionaryElement Members

    public object Key
    {
        get
        {
            return UniqueID;
        }
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Unassigns every parameter so this slicer stops holding its values; the slicer's own state is
    /// otherwise left as it is.
    /// </summary>
    public void Dispose()
    {
        for (int i = 0; i < Parameters.Count; i++)
        {
            Parameters[i].Unassign();
        }
    }

    #endregion

    #region IMetadataElement Members

    DataSource IMetadataElement.ParentDataSource
    {
        get { return this.DataSource; }
    }

    string IMetadataElement.Caption
    {
        get
        {
            return Caption;
        }
        set
        {
            caption = value;
        }
    }

    /// <summary>
    /// Reads the field, not the UniqueID property, so no ID is generated here and the result is
    /// null until UniqueID has been read or set.
    /// </summary>
    string IMetadataElement.UniqueName
    {
        get
        {
            return uniqueID;
        }
    }

    #endregion

    #region ISlicer Members

    /// <summary>
    /// Renders Name without spaces, followed by the values of each assigned parameter in
    /// parentheses; unassigned parameters contribute nothing. A parameter with several values is
    /// wrapped in braces and comma-separated, so Name "Top Count" with values X and Y gives
    /// TopCount({X,Y}). Index 0 is read unconditionally, so an assigned parameter is expected to
    /// hold at least one value.
    /// </summary>
    public virtual string ToFlatExpression()
    {
        StringBuilder builder = new StringBuilder();

        builder.Append(Name.Replace(" ", string.Empty));
        builder.Append("(");

        for (int i = 0; i < Parameters.Count; i++)
        {
            Parameter parameter = Parameters[i];
            if (parameter.IsAssigned)
            {
                AssignableReadOnlyDictionary assignableDictionary = parameter.Value.AsReadOnlyDictionary;

                String oeb = String.Empty, ccb = String.Empty;
                if (assignableDictionary.Count > 1)
                {
                    oeb = "{";
                    ccb = "}";
                }
                IAssignable assignable = assignableDictionary[0];
                builder.Append(oeb); builder.Append(assignable.ToFlatExpression());
                for (int j = 1; j < assignableDictionary.Count; j++)
                {
                    builder.Append(",");
                    assignable = assignableDictionary[j];
                    builder.Append(assignable.ToFlatExpression());
                }
                builder.Append(ccb);
            }
        }
        builder.Append(")");
        return builder.ToString();
    }

    /// <summary>
    /// Same layout as ToFlatExpression, but each value is rendered with ToExpression instead of
    /// ToFlatExpression.
    /// </summary>
    public virtual string ToExpression()
    {
        StringBuilder builder = new StringBuilder();

        builder.Append(Name.Replace(" ", string.Empty));
        builder.Append("(");

        for (int i = 0; i < Parameters.Count; i++)
        {
            Parameter parameter = Parameters[i];
            if (parameter.IsAssigned)
            {
                AssignableReadOnlyDictionary assignableDictionary = parameter.Value.AsReadOnlyDictionary;

                String oeb = String.Empty, ccb = String.Empty;
                if (assignableDictionary.Count > 1)
                {
                    oeb = "{";
                    ccb = "}";
                }
                IAssignable assignable = assignableDictionary[0];
                builder.Append(oeb); builder.Append(assignable.ToExpression());
                for (int j = 1; j < assignableDictionary.Count; j++)
                {
                    builder.Append(",");
                    assignable = assignableDictionary[j];
                    builder.Append(assignable.ToExpression());
                }
                builder.Append(ccb);
            }
        }
        builder.Append(")");
        return builder.ToString();
    }

    #endregion

}
}
