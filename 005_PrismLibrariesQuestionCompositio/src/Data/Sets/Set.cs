/*
 * Wraps a slicer, which defines a set of members in a data source, and keeps a cache of the
 * members that slicer evaluates to. Every constructor except the parameterless one, and also
 * Update and ChangeDataSource, passes the slicer through SetSlicer. SetSlicer stores it, fills the
 * caption and name, resets the parameter collections and uses a plain MemberSlicer as the cached
 * members. Members are filled in three ways: from the definition itself, by RefreshMembers or
 * GetMembers asking the slicer, or by GetValue taking query results and noting whether the member
 * list changed. Static factories build union, intersection, exception and range sets whose IDs
 * start with a prefix that the IsCustom properties test. IsDefinedWith walks slicers, parameters,
 * calculations and wrappers recursively to find out whether a given slicer is reachable from this
 * set's definition.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Data;

using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

namespace Prism.Libraries.QuestionComposition.Data.Sets
{
    #region Set

    /// <summary>
    /// Many members delegate to oSlicer without checking it, and every constructor except the
    /// parameterless one sets it through SetSlicer.
    /// </summary>
    public class Set : PropertyBag, ISet, IMetadataElement, IAssignable, IUalExpression, IAssignableWrapper, IDisposable, IParameterized, IValidatable, ISerializable, IDictionaryElement, IModifiable, IQuery
    {
        #region Private Vars

        #region Statics

        /// <summary>
        /// IDs that start with this prefix mark sets built by the custom factories. The IsCustom
        /// properties and DeepClone test for it with StartsWith.
        /// </summary>
        public const string _CustomSetPrefix = "CST";

        /// <summary>
        /// Used as the dimension part of Name when the slicer has no dimensionality, which gives a
        /// name such as "[].[Caption]".
        /// </summary>
        private const string _EmptyDimensionality = "[]";

        #endregion

        #region Vars

        /// <summary>
        /// Set only by GetValue, which clears it at the start of each call and sets it when a query
        /// returns members that differ from the cached ones.
        /// </summary>
        private bool _membersChangedFromLastQuery;

        /// <summary>
        /// Built by UpdateName from the dimension unique name, a dot and the bracketed caption. It
        /// stays null until both a slicer and a caption exist.
        /// </summary>
        private string _name;

        /// <summary>
        /// Exposed as LastModified. LoadSetsToSlicer gives new custom sets the current UTC ticks.
        /// </summary>
        private long _timeStamp;

        protected StringCollection oParametersOrdering;

        /// <summary>
        /// Parameters of the set itself. IsValid requires every entry to be assigned, Dispose
        /// unassigns each one, and MakeStatic sets the field to null.
        /// </summary>
        protected ParameterReadOnlyCollection oParameters;
        /// <summary>
        /// Parameters that hold this set as a value. HandleIAssiganble looks up this object's
        /// wrapper in each of them while drilling.
        /// </summary>
        protected OwnerParameterReadOnlyCollection oOwnerParameters;

        protected ISlicer oSlicer;
        protected string oCaption;
        protected string oDescription;

        /// <summary>
        /// Constructors produce a bracketed GUID, a bare GUID or a caller-supplied ID. The custom
        /// factories pass an ID with the custom prefix instead.
        /// </summary>
        protected string oUniqueID;

        protected string oOwner;

        /// <summary>
        /// Cached evaluated members. The Members property returns the slicer itself instead when
        /// the slicer is a MemberSlicer with no calculations and an empty scope.
        /// </summary>
        protected MemberSlicer oMembers;

        /// <summary>
        /// Backing store for OnValidStateChanged. The add and remove accessors register handlers
        /// through this WeakEvent.
        /// </summary>
        WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");

        #endregion

        #endregion Private Vars

        #region conts/dest

        /// <summary>
        /// Only assigns a bracketed GUID. The slicer, the parameters and the owner parameters all
        /// remain null.
        /// </summary>
        internal Set()
        {
            oUniqueID = "[" + Guid.NewGuid().ToString() + "]";
        }

        /// <summary>
        /// Each item must be an IMember, otherwise a TypeErrorException naming the item's actual
        /// type is thrown. The items are assigned to a new MemberSlicer's "Members Of The Same
        /// Dimension" parameter, so SetSlicer also caches that slicer as the members.
        /// </summary>
        public Set(IAssignableEnumerator members)
        {
            if (members == null)
            {
                throw new NullReferenceException("Cannot set null members collection to Set");
            }

            oUniqueID = "[" + Guid.NewGuid().ToString() + "]";

            oOwnerParameters = new OwnerParameterReadOnlyCollection();

            // All items are checked before any slicer is built, so one bad item leaves no slicer
            // assigned.
            for (int i = 0; i < members.Count; i++)
            {
                if (!(members[i] is IMember))
                {
                    throw(TypeErrorException.Generate(members[i].GetType(), typeof(IMember)));
                }
            }
            var slicer = new MemberSlicer();
            slicer.Parameters["Members Of The Same Dimension"].Assign(members);
            SetSlicer(slicer);
        }

        /// <summary>
        /// Gets a bracketed GUID. Since no caption is given, SetSlicer copies the slicer's caption
        /// or generates one.
        /// </summary>
        public Set(ISlicer slicer)
        {
            oUniqueID = "[" + Guid.NewGuid().ToString() + "]";

            oOwnerParameters = new OwnerParameterReadOnlyCollection();

            SetSlicer(slicer);
        }

        internal Set(ISlicer slicer, StringCollection paramOrder)
        {
            oParametersOrdering = paramOrder;

            oUniqueID = "[" + Guid.NewGuid().ToString() + "]";

            oOwnerParameters = new OwnerParameterReadOnlyCollection();

            SetSlicer(slicer);
        }

        /// <summary>
        /// Caption is assigned before SetSlicer, so SetSlicer keeps it rather than copying the
        /// slicer's caption. The setter's UpdateName returns early while oSlicer is null, and
        /// SetSlicer computes the name afterwards.
        /// </summary>
        public Set(ISlicer slicer, string uniqueID, string caption, string description)
        {
            oUniqueID = uniqueID;
            Caption = caption;
            oDescription = description;

            oOwnerParameters = new OwnerParameterReadOnlyCollection();

            SetSlicer(slicer);
        }

        internal Set(ISlicer slicer, string uniqueID, string caption, string description, StringCollection paramOrder)
        {
            oParametersOrdering = paramOrder;

            oUniqueID = uniqueID;
            Caption = caption;
            oDescription = description;

            oOwnerParameters = new OwnerParameterReadOnlyCollection();

            SetSlicer(slicer);
        }

        /// <summary>
        /// members must be a MemberSlicer, otherwise an ArgumentException is thrown before any
        /// field is set. The cache is assigned before SetSlicer runs, and SetSlicer replaces it
        /// when slicer is itself a MemberSlicer.
        /// </summary>
        internal Set(ISlicer slicer, ISlicer members, string uniqueID, string caption, string description)
        {
            if (!(members is MemberSlicer))
            {
                throw new ArgumentException("Cannot use any other ISlicer object beside MemberSlicer for Set members");
            }

            oUniqueID = uniqueID;
            Caption = caption;
            oDescription = description;

            oMembers = members as MemberSlicer;

            oOwnerParameters = new OwnerParameterReadOnlyCollection();

            SetSlicer(slicer);
        }
        /// <summary>
        /// Same as the overload above, but also takes a parameter order before SetSlicer runs.
        /// </summary>
        internal Set(ISlicer slicer, ISlicer members, string uniqueID, string caption, string description, StringCollection paramOrder)
        {
            if (!(members is MemberSlicer))
            {
                throw new ArgumentException("Cannot use any other ISlicer object beside MemberSlicer for Set members");
            }

            oParametersOrdering = paramOrder;

            oUniqueID = uniqueID;
            Caption = caption;
            oDescription = description;

            oMembers = members as MemberSlicer;

            oOwnerParameters = new OwnerParameterReadOnlyCollection();

            SetSlicer(slicer);
        }

        /// <summary>
        /// Unlike the constructors above, the generated ID here has no surrounding brackets.
        /// </summary>
        public Set(ISlicer slicer, string caption)
        {
            Caption = caption;
            oUniqueID = Guid.NewGuid().ToString();

            oOwnerParameters = new OwnerParameterReadOnlyCollection();

            SetSlicer(slicer);
        }

        public Set(ISlicer slicer, string caption, string description)
        {
            Caption = caption;
            oDescription = description;

            oUniqueID = Guid.NewGuid().ToString();

            oOwnerParameters = new OwnerParameterReadOnlyCollection();

            SetSlicer(slicer);
        }

        internal Set(ISlicer slicer, string caption, string description, StringCollection paramOrder)
        {
            oParametersOrdering = paramOrder;
            Caption = caption;
            oDescription = description;

            oUniqueID = Guid.NewGuid().ToString();

            oOwnerParameters = new OwnerParameterReadOnlyCollection();

            SetSlicer(slicer);
        }

        #endregion cont/dest

        #region Properties

        /// <summary>
        /// The IsCustom properties combine the ID prefix with the slicer type. For example, an ID
        /// starting with "CST" and a UnionSlicer count as a custom union but not as a custom range.
        /// </summary>
        public bool IsCustomRange
        {
            get
            {
                return (oSlicer is RangeSlicer && oUniqueID.StartsWith(_CustomSetPrefix));
            }
        }

        public bool IsCustomUnion
        {
            get { return (oSlicer is UnionSlicer && oUniqueID.StartsWith(_CustomSetPrefix)); }
        }

        public bool IsCustom
        {
            get
            {
                return oUniqueID.StartsWith(_CustomSetPrefix);
            }
        }

        /// <summary>
        /// Returns false, rather than throwing, when either the slicer or its dimensionality is
        /// null.
        /// </summary>
        public bool IsMeasures
        {
            get
            {
                return (oSlicer != null && oSlicer.Dimensionality != null && oSlicer.Dimensionality.DimensionType == DimensionTypes.Measure);
            }
        }

        public bool IsCustomException
        {
            get { return (oSlicer is ExceptionSlicer && oUniqueID.StartsWith(_CustomSetPrefix)); }
        }

        public bool IsCustomIntersection
        {
            get { return (oSlicer is IntersectionSlicer && oUniqueID.StartsWith(_CustomSetPrefix)); }
        }

        #region IsGroup
        /// <summary>
        /// The setter forces false when the set is not a group, so assigning true to a set whose
        /// slicer is not a MemberSlicer leaves the flag false.
        /// </summary>
        protected bool _customGroup = false;
        public bool IsCustomGroup
        {
            get
            {
                return _customGroup;
            }
            set
            {
                if (!IsGroup)
                {
                    value = false;
                }
                _customGroup = value;
            }
        }
        #endregion

        /// <summary>
        /// Reflects only the most recent GetValue call.
        /// </summary>
        public bool MembersChangedFromLastQuery
        {
            get
            {
                return _membersChangedFromLastQuery;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// A group is a set defined directly by a list of members through a MemberSlicer.
        /// </summary>
        public bool IsGroup
        {
            get { return (oSlicer is MemberSlicer); }
        }

        /// <summary>
        /// A set whose slicer is a DescendantsSlicer counts as a whole dimension. SetSlicer then
        /// uses the dimension caption when no caption is given.
        /// </summary>
        public bool IsDimension
        {
            get
            {
                return (oSlicer is DescendantsSlicer);
            }
        }

        /// <summary>
        /// Null when there is no slicer, otherwise the slicer's own scope collection, so adding to
        /// it changes the slicer's scope.
        /// </summary>
        public SlicerCollection Scope
        {
            get
            {
                if (Slicer == null)
                {
                    return null;
                }
                return Slicer.Scope;
            }
        }
        #region Owner

        public string Owner
        {
            get { return oOwner; }
            set { oOwner = value; }
        }

        public const string PropertyName_SetOwner = "SetOwner";
        public const string PropertyName_IsGroup = "IsGroup";

        #endregion

        #region OrderOfParameters

        public StringCollection OrderOfParameters
        {
            get { return oParametersOrdering; }
        }

        #endregion

        /// <summary>
        /// Reads Members, so a plain MemberSlicer definition counts as having members even before
        /// any refresh.
        /// </summary>
        public bool HasMembers
        {
            get
            {
                return (Members != null);
            }
        }

        /// <summary>
        /// False both when parameters are null, as after MakeStatic, and when the collection is
        /// empty.
        /// </summary>
        public bool HasParameters
        {
            get
            {
                return (oParameters != null && oParameters.Count > 0);
            }
        }

        public DataSource DataSource
        {
            get
            {
                if (Slicer == null)
                {
                    return null;
                }
                return Slicer.DataSource;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Returns true as soon as any item reaches idToFind, and false for an empty enumerator.
        /// </summary>
        private bool HandleAssignableEnumerator(IAssignableEnumerator assignables,
            AssignableDictionary drilledThroughAssignables,
            string idToFind)
        {
            for (int i = 0; i < assignables.Count; i++)
            {
                if (HandleIAssiganble(assignables[i], drilledThroughAssignables, idToFind))
                {
                    return(true);
                }
            }
            return(false);
        }


        /// <summary>
        /// For each parameter, the wrapped assignables are searched first and their IDs removed
        /// from the dictionary returned by AsDictionary. The remaining plain values are then
        /// searched, so a wrapped value is not visited a second time through the dictionary.
        /// </summary>
        private bool HandleIParameterized(IParameterized p,
            AssignableDictionary drilledThroughAssignables,
            string idToFind)
        {
            for (int i = 0; i < p.Parameters.Count; i++)
            {
                Parameter param = p.Parameters[i];

                AssignableDictionary iasgToRemove = param.Value.AsDictionary;
                for (int j = 0; j < param.Value.Wrappers.Count; j++)
                {
                    if (param.Value.Wrappers[j] is IAssignable)
                    {
                        IAssignable asg = param.Value.Wrappers[j] as IAssignable;

                        if (HandleIAssiganble(asg, drilledThroughAssignables, idToFind))
                        {
                            return(true);
                        }

                        iasgToRemove.Remove(param.Value.Wrappers[j].Assignable.UniqueID);
                    }
                }

                if (HandleAssignableEnumerator(iasgToRemove, drilledThroughAssignables, idToFind))
                {
                    return (true);
                }
            }
            return(false);
        }

        /// <summary>
        /// Depth-first search for idToFind. drilledThroughAssignables holds only the current path:
        /// an ID is added before descending and removed on the way back. This cuts cycles while
        /// still letting the same object be reached along a different branch. Measures, members,
        /// dimensions and levels are treated as leaves. They never match, even if their ID equals
        /// idToFind, because the type checks come before the ID comparison. The branch results are
        /// OR-ed together, so a hit in one branch does not stop the later branches from running.
        /// </summary>
        private bool HandleIAssiganble(IAssignable a, 
            AssignableDictionary drilledThroughAssignables,
            string idToFind)
        {

            if (a == null)
            {
                return(false);
            }
            
            // dont drill to the same set twice
            if (drilledThroughAssignables.Contains(a.UniqueID))
            {
                return(false);
            }

            // avoid infinite recursion
            if (a is Measure)
            {
                return(false);
            }
            if (a is Member)
            {
                return(false);
            }
            if (a is Dimension)
            {
                return(false);
            }
            if (a is Level)
            {
                return(false);
            }
            
            if (a.UniqueID.Equals(idToFind))
            {
                return(true);
            }

            bool returnValue = false;

            // recusive add
            drilledThroughAssignables.Add(a);

            // Drill through the parameters of the set
            if (a.OwnerParameters != null)
            {
                // Looks up this assignable's wrapper in each parameter that owns it, and recurses
                // only when that wrapper is a Set.
                for (int i = 0; i < a.OwnerParameters.Count; i++)
                {
                    if (a.OwnerParameters[i].Value.Wrappers.Contains(a.UniqueID))
                    {
                        IAssignableWrapper wrapper = a.OwnerParameters[i].Value.Wrappers[a.UniqueID];
                        if (wrapper is Set)
                        {
                            returnValue |= HandleIAssiganble(wrapper as Set, drilledThroughAssignables, idToFind);
                        }
                    }
                }
            }


            // Drill through the Below and above
            if (a is ISlicer)
            {
                ISlicer s = a as ISlicer;

                if (s.CalculationsAbove != null)
                {
                    for (int i = 0; i < s.CalculationsAbove.Count; i++)
                    {
                        returnValue |= HandleIAssiganble(s.CalculationsAbove[i], drilledThroughAssignables, idToFind);
                    }
                }

                if (s.CalculationsBelow != null)
                {
                    for (int i = 0; i < s.CalculationsBelow.Count; i++)
                    {
                        returnValue |= HandleIAssiganble(s.CalculationsBelow[i], drilledThroughAssignables, idToFind);
                    }
                }
            }

            if (a is ISet)
            {
                ISet s = a as ISet;

                // A group's members are its own slicer, which is reached through the slicer
                // anyway, so only the cached members of other kinds of definition are searched.
                if (s.Members != null && !(s.Slicer is MemberSlicer))
                {
                    returnValue |= HandleIAssiganble(s.Members, drilledThroughAssignables, idToFind);
                }
            }

            if (a is CalculatedMember)
            {
                CalculatedMember cm = a as CalculatedMember;

                if (cm.Formula != null && cm.Formula.NumericExpressionRootObject is IParameterized)
                {
                    returnValue |= HandleIParameterized(cm.Formula.NumericExpressionRootObject as IParameterized, drilledThroughAssignables, idToFind);
                }
            }

            // For a Set this reaches its slicer, because Assignable returns Slicer.
            if (a is IAssignableWrapper)
            {
                returnValue |= HandleIAssiganble((a as IAssignableWrapper).Assignable, drilledThroughAssignables, idToFind);
            }

            // Drill through all the parameters
            if (a is IParameterized)
            {
                returnValue |= HandleIParameterized(a as IParameterized, drilledThroughAssignables, idToFind);
            }

            // recusive remove
            drilledThroughAssignables.Remove(a.UniqueID);
            return returnValue;
        }

        #endregion Private Functions

        #region Public Functions

        /// <summary>
        /// Starts the search at this set's slicer with an empty path. It returns true when the
        /// given slicer's UniqueID is reachable, including when that slicer is this set's own. The
        /// argument is cast to IAssignable, so it must implement that interface.
        /// </summary>
        public bool IsDefinedWith(ISlicer slicer)
        {
            if (slicer == null)
            {
                return (false);
            }
            return (HandleIAssiganble(Slicer,new AssignableDictionary(), ((IAssignable)slicer).UniqueID));
        }

        #region Parameters

        /// <summary>
        /// Throws ArgumentException when there are no parameters and IndexOutOfRangeException
        /// outside 0 to Count-1. Returns null when the entry is not a SetParameter.
        /// </summary>
        public SetParameter GetSetParameter(int index)
        {
            if (!HasParameters)
            {
                throw (new ArgumentException("Set have no parameters, could not get parameter!"));
            }

            if (index < 0 || index >= oParameters.Count)
            {
                throw (new IndexOutOfRangeException("illegal index!"));
            }

            return oParameters[index] as SetParameter;
        }

        /// <summary>
        /// Throws NullReferenceException for a null name and ArgumentException when there are no
        /// parameters. Returns null when the entry is not a SetParameter.
        /// </summary>
        public SetParameter GetSetParameter(string parameterName)
        {
            if (parameterName == null)
            {
                throw (new NullReferenceException("Non null parameter name!"));
            }
            if (!HasParameters)
            {
                throw (new ArgumentException("Set have no parameters, could not get parameter!"));
            }

            return oParameters[parameterName] as SetParameter;
        }

        /// <summary>
        /// Both overloads go through GetSetParameter, so they throw the same exceptions and
        /// dereference its result.
        /// </summary>
        public IVariable GetVariable(string parameterName)
        {
            return (GetSetParameter(parameterName).Variable);
        }

        public IVariable GetVariable(int index)
        {
            return (GetSetParameter(index).Variable);
        }

        #endregion

        /// <summary>
        /// True only if the slicer allows the change and, when the cached members are a separate
        /// object, those members allow it too.
        /// </summary>
        public bool CanChangeDatasource
        {
            get
            {
                bool retVal = Slicer.CanChangeDataSource;
                if (HasMembers && (Slicer != Members))
                {
                    retVal = retVal && Members.CanChangeDataSource;
                }

                return retVal;
            }
        }

        /// <summary>
        /// The slicer returned for the new source goes through SetSlicer, which resets the
        /// parameters and re-caches a MemberSlicer. Any cached members are then moved to the same
        /// source.
        /// </summary>
        public void ChangeDataSource(DataSource dsource)
        {
            SetSlicer(Slicer.ChangeDataSource(dsource));
            if (oMembers != null)
            {
                oMembers = (MemberSlicer)oMembers.ChangeDataSource(dsource);
            }
        }

        /// <summary>
        /// Keeps the IDs, the same as DeepClone().
        /// </summary>
        public Set Clone()
        {
            return ((this as IAssignable).DeepClone(true) as Set);
        }

        /// <summary>
        /// After this, Members still returns the slicer for a plain MemberSlicer definition, and
        /// otherwise returns null until members are refreshed.
        /// </summary>
        public void ClearMembers()
        {
            oMembers = null;
        }

        /// <summary>
        /// Clears the cache first so the old definition's members do not survive. SetSlicer caches
        /// the new slicer again if it is a MemberSlicer, and the existing caption is kept because
        /// it is not empty.
        /// </summary>
        public void Update(ISlicer slicer)
        {
            oMembers = null;
            SetSlicer(slicer);
        }

        /// <summary>
        /// Freezes the set. After evaluating members (always when refreshMembers is true, otherwise
        /// only if none are cached), the member list becomes the definition and the parameters are
        /// dropped. Throws ApplicationException when the set is invalid. oSlicer is assigned
        /// directly rather than through SetSlicer, so the caption and name stay the same.
        /// </summary>
        public void MakeStatic(bool refreshMembers)
        {
            if (!IsValid)
            {
                throw new ApplicationException("Cannot make the set static when the set is not valid!");
            }
            if (refreshMembers || !HasMembers)
            {
                RefreshMembers(Slicers.MemberEvaluationMethods.Regular);
            }
            oParameters = null;
            oSlicer = oMembers;
        }

        /// <summary>
        /// A custom union or intersection yields the sets wrapped in its input parameter, and a
        /// custom exception yields the sets in its "Exception" parameter, leaving out its base
        /// input set. Any other set yields a collection holding just itself, and null yields an
        /// empty collection.
        /// </summary>
        public static SetCollection ExtractEmbeddedSets(Set set)
        {
            var sets = new SetCollection();
            if (set == null)
            {
                return sets;
            }
            if (set.IsCustomUnion || set.IsCustomIntersection)
            {
                sets= new SetCollection(set.Slicer.InputParameter.Value.GetValuesWithWrappers.OfType<Set>());
            }
            else if (set.IsCustomException)
            {
                sets= new SetCollection(((IParameterized)set.Slicer).Parameters["Exception"].Value.GetValuesWithWrappers.OfType<Set>());
            }
            else
            {
                sets.Add(set);
            }
            return sets;
        }

        /// <summary>
        /// Appends each set to the slicer's parameter unless its ID is already a wrapper or its
        /// slicer's ID is already a value, and builds the caption from the prefix and the appended
        /// captions. For example, prefix "Union of " with sets A and B gives "Union of A, B". With
        /// no sets, or a slicer of another type, the caption is "Caption...". The result gets a
        /// prefixed ID and current UTC ticks as LastModified.
        /// </summary>
        private static Set LoadSetsToSlicer(ISlicer slicer, SetCollection sets, string captionPrefix)
        {

            StringBuilder sbCaption = new StringBuilder();
            Parameter param = null;

            if (slicer is UnionSlicer || slicer is IntersectionSlicer)
            {
                param = slicer.InputParameter;
            }
            else if (slicer is ExceptionSlicer)
            {
                param = ((IParameterized)slicer).Parameters["Exception"];
            }

            if (sets != null && !sets.IsEmpty && param != null)
            {
                sbCaption.Append(captionPrefix);
                for (int i = 0; i < sets.Count; i++)
                {
                    if (!param.Value.Wrappers.Contains(sets[i].UniqueID)
                        && !param.Value.ContainsUniqueId(((IAssignable)sets[i].Slicer).UniqueID))
                    {
                        param.Value.AppendWrapper(sets[i]);
                        sbCaption.Append(sets[i].Caption);

                        // Add comma
                        if (i < sets.Count - 1)
                        {
                            sbCaption.Append(", ");
                        }
                    }
                }
            }
            else
            {
                sbCaption.Append("Caption...");
            }

            slicer.Caption = sbCaption.ToString();
            return new Set(slicer, _CustomSetPrefix + Guid.NewGuid().ToString(), slicer.Caption, string.Empty) { LastModified = DateTime.Now.ToUniversalTime().Ticks };
        }

        public static Set CreateCustomExceptionSet(Set input)
        {
            return CreateCustomExceptionSet(input, null);
        }
        public static Set CreateCustomUnionSet()
        {
            return CreateCustomUnionSet(null);
        }

        /// <summary>
        /// input and its dimensionality must be non-null. input becomes the slicer's input and the
        /// given sets are the excluded ones, giving a caption such as "Sales excluding A, B".
        /// </summary>
        public static Set CreateCustomExceptionSet(Set input, SetCollection sets)
        {
            PrismNullArgumentException.VerifyNotNull(input, "input");
            PrismNullArgumentException.VerifyNotNull(input.Dimensionality, "input.Dimensionality");

            ExceptionSlicer exception = new ExceptionSlicer();
            exception.InputParameter.AssignWrappers(input);
            return LoadSetsToSlicer(exception, sets, input.Caption + " excluding ");
        }

        public static Set CreateCustomUnionSet(SetCollection sets)
        {
            return LoadSetsToSlicer(new UnionSlicer(), sets, "Union of ");
        }

        public static Set CreateCustomIntersectionSet()
        {
            return CreateCustomIntersectionSet(null);
        }

        /// <summary>
        /// If any given set is defined by an EmptySlicer the intersection must be empty, so an
        /// EmptySet over the first set's dimensionality is returned instead of a custom set.
        /// </summary>
        public static Set CreateCustomIntersectionSet(SetCollection sets)
        {
            if (sets != null)
            {
                if (sets.FirstOrDefault<Set>(s => (s.Slicer is EmptySlicer)) != null)
                {
                    return new EmptySet(sets[0].Dimensionality);
                }
            }

            return LoadSetsToSlicer(new IntersectionSlicer(), sets, "Intersection of ");
        }

        /// <summary>
        /// Wraps an existing RangeSlicer with a prefixed ID so that IsCustomRange holds, using the
        /// range's caption. Unlike LoadSetsToSlicer, it leaves LastModified at zero.
        /// </summary>
        public static Set CreateCustomRageSet(RangeSlicer range)
        {
            return new Set(range, _CustomSetPrefix + Guid.NewGuid().ToString(), range.Caption, string.Empty);
        }

        /// <summary>
        /// Reads member captions from the slicer's first parameter. It returns "Empty" for none and
        /// the lone caption for one. Otherwise it joins captions with ", " while the current text
        /// plus the next caption fits in 64 characters, and ends with "..." when any caption was
        /// left out. A caption that does not fit is skipped, but later shorter ones may still be
        /// added. The check ignores the two-character separator, so with 60 characters built a
        /// 4-character caption still fits and the text grows to 66.
        /// </summary>
        public static string GenerateCaption(MemberSlicer slicer)
        {
            PrismNullArgumentException.VerifyNotNull(slicer, "slicer");
            ParameterValue paramValue = slicer.Parameters[0].Value;
            const int MAX_LENGTH = 64;
            if (paramValue.Count == 0)
            {
                return ("Empty");
            }
            else if (paramValue.Count == 1)
            {
                return ((paramValue[0] as IMemberExpression).Caption);
            }
            
            StringBuilder sb = new StringBuilder();
            sb.Append((paramValue[0] as IMemberExpression).Caption);
            int numMembers = 1;
            for(int i = 1; i < paramValue.Count ; i++)
            {
                IMemberExpression member = paramValue[i] as IMemberExpression;
                if (i > 0 && ((sb.Length + member.Caption.Length)<= MAX_LENGTH))
                {
                    sb.Append(", ");
                    sb.Append(member.Caption);
                    numMembers ++;
                }
            }
            if (numMembers < paramValue.Count)
            {
                sb.Append("...");
            }
                        
            return (sb.ToString());
        }

        /// <summary>
        /// Does nothing until both a slicer and a caption exist. For example, dimension unique name
        /// "[Product]" and caption "Bikes" give "[Product].[Bikes]".
        /// </summary>
        private void UpdateName()
        {
            if (oSlicer == null)
            {
                return;
            }
            if (Caption == null)
            {
                return;
            }
            string parentUName = _EmptyDimensionality;
            if(oSlicer.Dimensionality != null)
            {
                parentUName = oSlicer.Dimensionality.UniqueName;
            }
            _name = parentUName + "." + "[" + Caption + "]";
        }

        /// <summary>
        /// Common entry for all constructors, Update and ChangeDataSource. A null slicer throws.
        /// The slicer's caption is copied only when none is set. A MemberSlicer is cached as
        /// members before caption generation, because GenerateCaption reads Members. The name is
        /// recomputed last, once the caption is final.
        /// </summary>
        private void SetSlicer(ISlicer slicer)
        {
            if (slicer == null)
            {
                throw new NullReferenceException("Cannot set null slicer to Set");
            }

            if (oParameters != null)
            {
                oParameters.Clear();
                 oParameters = null;
            }
            oSlicer = slicer;
            // Goes through the Caption setter, so any ']' in the slicer's caption is doubled.
            if (string.IsNullOrEmpty(oCaption))
            {
                Caption = slicer.Caption;
            }

            var paramDict = new Tools.Collections.ParameterDictionary();
            
            oParameters = new ParameterReadOnlyCollection();
            oParametersOrdering = new StringCollection();

            if (slicer is MemberSlicer)
            {
                oMembers = slicer as MemberSlicer;
            }

            // Still empty only when the slicer had no caption. These branches assign oCaption
            // directly, so the setter's ']' escaping is not applied.
            if (string.IsNullOrEmpty(oCaption))
            {
                if (IsDimension)
                {
                    oCaption = Dimensionality.Caption;
                }
                else if (IsGroup && Dimensionality != null)
                {
                    oCaption = GenerateCaption(Members);
                }
            }
            UpdateName();
        }

        /// <summary>
        /// Replaces the cache directly, without touching the slicer or the change flag.
        /// </summary>
        public void SetMembers(MemberSlicer members)
        {
            oMembers = members;
        }

        #region Aggregate
        // No code builds an aggregated calculated member from a set: the ISet member has no
        // implementation of its own.
        Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember ISet.Aggregate(string caption, AggregationTypes type)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IQuery Members

        /// <summary>
        /// The slicer must implement IQuery, since it is cast without a check.
        /// </summary>
        public Query GetQueryObject()
        {
            return ((IQuery)Slicer).GetQueryObject();
        }

        /// <summary>
        /// Casts the slicer's result to MemberSlicer. The flag is set when the cache was empty and
        /// a result came back, when the counts differ, or when some member of the result is missing
        /// from the cached list. For example, cached {A,B} and result {B,A} count as unchanged,
        /// while result {A,C} counts as changed. The result always replaces the cache, and a null
        /// result leaves the flag false and clears the cache.
        /// </summary>
        public object GetValue(IDataRowReader dataReader)
        {
            _membersChangedFromLastQuery = false;

            object value = ((IQuery)Slicer).GetValue(dataReader);
            MemberSlicer newMembers = (MemberSlicer)value;
            // Was there actually a change in the members of the group or did it just return the same members
            // First case, if the memebers were empty before than someone asked me witch members do I consist of!
            // This is weird i know but, we have to remember all Groups return there own members and than
            // when you want to intersect them the resultset is intersected also after we already remembered
            // The members. this is a work around for now!
            if (oMembers == null && newMembers != null)
            {
                _membersChangedFromLastQuery = true;
            }
            // Second, if the new members are different from the old ones then they have changed.
            if (oMembers != null && newMembers != null)
            {
                ParameterValue oldParams = newMembers.Parameters["Members Of The Same Dimension"].Value;
                ParameterValue newParams = oMembers.Parameters["Members Of The Same Dimension"].Value;
                if (oldParams.Count != newParams.Count)
                {
                    _membersChangedFromLastQuery = true;
                }
                else
                {
                    for (int i = 0; i < oldParams.Count; i++)
                    {
                        if (!newParams.Contains(oldParams[i]))
                        {
                            _membersChangedFromLastQuery = true;
                            break;
                        }
                    }
                }
            }

            oMembers = newMembers;
            return value;
        }

        /// <summary>
        /// Same comparison and cache update as the IDataRowReader overload, for a UalDataReader.
        /// </summary>
        public object GetValue(UalDataReader dataReader)
        {
            _membersChangedFromLastQuery = false;

            object value = ((IQuery)Slicer).GetValue(dataReader);
            MemberSlicer newMembers = (MemberSlicer)value;
            // Was there actually a change in the members of the group or did it just return the same members
            // First case, if the memebers were empty before than someone asked me witch members do I consist of!
            // This is weird i know but, we have to remember all Groups return there own members and than
            // when you want to intersect them the resultset is intersected also after we already remembered
            // The members. this is a work around for now!
            if (oMembers == null && newMembers != null)
            {
                _membersChangedFromLastQuery = true;
            }
            // Second, if the new members are different from the old ones then they have changed.
            if (oMembers != null && newMembers != null)
            {
                ParameterValue oldParams = newMembers.Parameters["Members Of The Same Dimension"].Value;
                ParameterValue newParams = oMembers.Parameters["Members Of The Same Dimension"].Value;
                if (oldParams.Count != newParams.Count)
                {
                    _membersChangedFromLastQuery = true;
                }
                else
                {
                    for (int i = 0; i < oldParams.Count; i++)
                    {
                        if (!newParams.Contains(oldParams[i]))
                        {
                            _membersChangedFromLastQuery = true;
                            break;
                        }
                    }
                }
            }

            oMembers = newMembers;
            return value;
        }

        /// <summary>
        /// Includes time level columns by default.
        /// </summary>
        public string GetNativeQueryString()
        {
            return GetNativeQueryString(true);
        }

        public string GetNativeQueryString(bool withTimeLevelCols)
        {
            return (GetQueryObject().GetNativeQueryString(withTimeLevelCols));
        }

        QueryManifest IQuery.GetManifest()
        {
            return (new QueryManifest(this));
        }

        /// <summary>
        /// Null when there is no slicer. Setting the value with no slicer is ignored.
        /// </summary>
        public PagingInfo PagingInfo
        {
            get { return oSlicer == null ? null : ((IQuery)oSlicer).PagingInfo; }
            set
            {
                if (oSlicer != null)
                {
                    ((IQuery)oSlicer).PagingInfo = value;
                }
            }
        }

        #endregion

        #region GetMembers

        /// <summary>
        /// Builds a calculated member on the measure dimension's last level whose formula counts
        /// this set, with the caption bound to this object in the parse tree. For example, caption
        /// "Bikes" gives the formula "Count([Bikes])" and the default caption "Count Bikes". Throws
        /// ArgumentNullException for a null dimension.
        /// </summary>
        public CalculatedMember Count(IDimension measureDimension, string caption)
        {
            if (measureDimension == null)
            {
                throw new ArgumentNullException("measureDimension");
            }
            if (string.IsNullOrEmpty(caption))
            {
                caption = "Count " + Caption;
            }

            Parsing.Calculations.CalcParseTree tree = new Parsing.Calculations.CalcParseTree(measureDimension.ParentDataSource);
            tree.BoundObjectDefinitions.Add(Caption, this);
            string cQuery = "Count([" + Caption + "])";
            tree.FormulaString.Insert(0, cQuery);

            CalculatedMember calcM = new CalculatedMember(measureDimension.LastLevel, caption);
            calcM.Formula = tree.Build();

            return calcM;
        }

        /// <summary>
        /// Both calculation collections come straight from the slicer.
        /// </summary>
        public CalculatedMemberCollection CalculationsAbove
        {
            get
            {
                return oSlicer.CalculationsAbove;
            }
        }

        public CalculatedMemberCollection CalculationsBelow
        {
            get
            {
                return oSlicer.CalculationsBelow;
            }
        }

        /// <summary>
        /// Queries only when nothing is cached and queryIfNull is true. The result is still
        /// Members, which can be null, for instance when the set is invalid.
        /// </summary>
        public MemberSlicer GetMembers(MemberEvaluationMethods memberEvaluationMethod, bool queryIfNull, SlicerCollection scope)
        {
            if (!HasMembers)
            {
                if (queryIfNull)
                {
                    RefreshMembers(memberEvaluationMethod, scope);
                }
            }

            return Members;
        }

        /// <summary>
        /// Returns null and leaves the cache as it is when the set is invalid. A null scope falls
        /// back to the overload without scope. Otherwise the cache is replaced by the slicer's
        /// evaluation within that scope.
        /// </summary>
        public MemberSlicer RefreshMembers(MemberEvaluationMethods memberEvaluationMethod, SlicerCollection scope)
        {
            if (!IsValid)
            {
                return null;
            }
            if (scope == null)
            {
                return RefreshMembers(memberEvaluationMethod);
            }
            oMembers = oSlicer.GetMembers(memberEvaluationMethod, scope);
            return oMembers;
        }



        public MemberSlicer GetMembers(MemberEvaluationMethods memberEvaluationMethod, bool queryIfNull)
        {
            if (!HasMembers)
            {
                if (queryIfNull)
                {
                    RefreshMembers(memberEvaluationMethod);
                }
            }

            return Members;
        }

        /// <summary>
        /// A MemberSlicer with no calculations above or below is its own member list, so nothing is
        /// evaluated. Any other slicer is asked to evaluate its members.
        /// </summary>
        public MemberSlicer RefreshMembers(MemberEvaluationMethods memberEvaluationMethod)
        {
            if (!IsValid)
            {
                return null;
            }
            if ((oSlicer is MemberSlicer) && oSlicer.CalculationsAbove.Count == 0 && oSlicer.CalculationsBelow.Count == 0)
            {
                oMembers = oSlicer as MemberSlicer;
            }
            else
            {
                oMembers = oSlicer.GetMembers(memberEvaluationMethod);
            }
            return oMembers;
        }

        #endregion

        #endregion

        #region Properties

        public ISlicer Slicer
        {
            get
            {
                return (oSlicer);
            }
        }

        /// <summary>
        /// The slicer is returned only when it is a MemberSlicer with no calculations and an empty
        /// scope. Otherwise the cache is returned, even when it is null.
        /// </summary>
        public MemberSlicer Members
        {
            get
            {
                if (oSlicer is MemberSlicer && oSlicer.CalculationsAbove.Count == 0 && oSlicer.CalculationsBelow.Count == 0 && Scope.Count==0)
                {
                    return oSlicer as MemberSlicer;
                }
                return (oMembers);
            }
        }

        /// <summary>
        /// The set is invalid when the slicer reports invalid or when any of the set's own
        /// parameters is unassigned.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!((IValidatable)oSlicer).IsValid)
                {
                    return false;
                }
                for (int i = 0; i < oParameters.Count; i++)
                {
                    if (!oParameters[i].IsAssigned)
                    {
                        return false;
                    }
                }
                return (true);
            }
        }

        public IDimension Dimensionality
        {
            get
            {
                return (oSlicer.Dimensionality);
            }
        }

        /// <summary>
        /// The setter escapes on every assignment. For example, "A]B" is stored as "A]]B", and
        /// assigning that stored value again would give "A]]]]B". The name is recomputed after each
        /// change.
        /// </summary>
        public string Caption
        {
            get
            {
                return (oCaption);
            }
            set
            {
                oCaption = value;
                // we want to allow setting cation containing ']' so we need to replace it with ']]' for serialization compliance
                if (oCaption.Contains("]"))
                    oCaption = oCaption.Replace("]", "]]");
                UpdateName();
            }
        }

        public string Description
        {
            get
            {
                return (oDescription);
            }
            set
            {
                oDescription = value;
            }
        }

        /// <summary>
        /// False unless the slicer is a MemberSlicer, in which case the answer comes from that
        /// slicer.
        /// </summary>
        public bool IsSingleAllMember
        {
            get
            {
                if (!(oSlicer is MemberSlicer))
                {
                    return false;
                }
                return (oSlicer as MemberSlicer).IsSingleAllMember;
            }
        }

        public bool IsSingleMember
        {
            get
            {
                if (!(oSlicer is MemberSlicer))
                {
                    return false;
                }
                return ((oSlicer as MemberSlicer).IsSingleMember);
            }
        }

        #endregion

        #region IAssignable Members

        /// <summary>
        /// The parameterless form keeps the IDs. The bool form leaves the choice to keepID.
        /// </summary>
        public Set DeepClone()
        {
            return (((IAssignable)this).DeepClone(true) as Set);
        }

        public Set DeepClone(bool keepID)
        {
            return (((IAssignable)this).DeepClone(keepID) as Set);
        }

        ISet ISet.DeepClone()
        {
            return (DeepClone());
        }

        /// <summary>
        /// A null ID throws. Name is not recomputed, since it is built from the caption and
        /// dimension rather than the ID.
        /// </summary>
        public void UpdateId(string uniqueId)
        {
            if (uniqueId == null)
            {
                throw Exceptions.NullReference("uniqueId");
            }

            this.oUniqueID = uniqueId;
        }

        public ParameterValueTypes GetValueType()
        {
            return (ParameterValueTypes.Set);
        }

        #endregion

        #region IAssignable

        /// <summary>
        /// The setter assigns directly, without the null check that UpdateId applies.
        /// </summary>
        public string UniqueID
        {
            get { return (oUniqueID); }
            set { oUniqueID = value; }
        }

        #region Owner Parameters

        public OwnerParameterReadOnlyCollection OwnerParameters
        {
            get { return (oOwnerParameters); }
        }

        #endregion

        IAssignable IAssignable.DeepClone()
        {
            return (DeepClone());
        }

        /// <summary>
        /// The clone is built through new Set(cSlicer), so it takes the slicer's caption first and
        /// then has it overwritten with this caption. The cached members keep sharing the slicer
        /// when they were the same object. Without keepID the clone gets a new bare GUID, and the
        /// custom prefix is added back so IsCustom still holds. The stored, already escaped caption
        /// is copied as is, so no ']' is doubled again in the clone. Scope slicers are
        /// added to the clone's scope, which comes from its cloned slicer and may already hold
        /// copies.
        /// </summary>
        IAssignable IAssignable.DeepClone(bool keepID)
        {
            ISlicer cSlicer = oSlicer.DeepClone(keepID);
            MemberSlicer cMembers = null;

            if (oMembers == oSlicer)
            {
                cMembers = cSlicer as MemberSlicer;
            }
            else if (oMembers != null)
            {
                cMembers = oMembers.DeepClone(keepID) as MemberSlicer;
            }

            Set cSet = new Set(cSlicer);
            cSet._name = this._name;
            cSet._timeStamp = this._timeStamp;

            if (keepID)
            {
                cSet.oUniqueID = this.oUniqueID;
                cSet.oOwner = this.oOwner;
            }
            else if (this.oUniqueID.StartsWith(_CustomSetPrefix))
            {
                cSet.oUniqueID = _CustomSetPrefix + cSet.oUniqueID;
            }

            cSet.oCaption = this.oCaption;
            cSet.oMembers = cMembers;
            cSet.Description = this.oDescription;
            cSet._customGroup = this._customGroup;
            if (this.Scope != null)
            {
                for (int i = 0; i < this.Scope.Count; i++)
                {
                    cSet.Scope.Add(this.Scope[i].DeepClone(keepID));
                }
            }
            return (cSet);

        }

        #endregion

        #region IAssignableWrapper

        IAssignableWrapper IAssignableWrapper.DeepClone()
        {
            return (DeepClone());
        }

        /// <summary>
        /// Clones with or without the IDs, as keepID asks.
        /// </summary>
        IAssignableWrapper IAssignableWrapper.DeepClone(bool keepID)
        {
            return(((IAssignable)this).DeepClone(keepID) as IAssignableWrapper);
        }

        /// <summary>
        /// The wrapped assignable is the slicer, which is how HandleIAssiganble reaches a set's
        /// definition.
        /// </summary>
        public IAssignable Assignable
        {
            get { return (Slicer); }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Both overloads hand the work to a new SetWriter.
        /// </summary>
        public string Serialize(SerializationContext context, SerializationType type)
        {
            return (new SetWriter().Write(this, context, type));
        }

        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            new SetWriter().Write(this, xtw, context, type);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Key, IModifiable.ObjectKey and UniqueName all expose the same unique ID.
        /// </summary>
        public object Key
        {
            get { return (oUniqueID); }
        }

        /// <summary>
        /// Unassigns each of the set's own parameters and leaves the slicer and the cached members
        /// untouched.
        /// </summary>
        public void Dispose()
        {
           
            for (int i = 0; i < oParameters.Count; i++)
            {
                oParameters[i].Unassign();
            }
        }

        #endregion

        #region IValidatable

        public void Invalidate()
        {
        }

        public event EventHandler OnValidStateChanged
        {
            add { OnValidStateChangedEvent.Add(value); }
            remove { OnValidStateChangedEvent.Remove(value); }
        }

        #endregion

        #region IParameterized

        public void AssignDefaultsToUnassignedParameters()
        {
        }

        #endregion

        #region IParameterized Members

        IParameterized IParameterized.DeepClone()
        {
            return (DeepClone());
        }

        public ParameterReadOnlyCollection Parameters
        {
            get { return (oParameters); }
        }

        #endregion

        #region IModifiable Members

        string IModifiable.ObjectKey
        {
            get { return (oUniqueID); }
        }

        public long LastModified
        {
            get { return (_timeStamp); }
            set { _timeStamp = value; }
        }

        #endregion

        #region IUalExpression Members

        public DataSource ParentDataSource
        {
            get { return (Slicer.DataSource); }
        }

        /// <summary>
        /// An alias for UniqueID, not for Name, so setting it changes the ID.
        /// </summary>
        public string UniqueName
        {
            get { return (UniqueID); }
            set { UniqueID = value; }
        }

        /// <summary>
        /// Both expression forms come from the slicer cast to IUalExpression.
        /// </summary>
        public string ToFlatExpression()
        {
            return (((IUalExpression)Slicer).ToFlatExpression());
        }

        public string ToExpression()
        {
            return (((IUalExpression)Slicer).ToExpression());
        }

        #endregion

        /// <summary>
        /// Prefixes the dimension caption unless the caption already contains it. For example,
        /// dimension "Product", caption "Bikes" and ID "X" give "Product.Bikes (id: X)", while
        /// caption "Product" gives "Product (id: X)".
        /// </summary>
        public override string ToString()
        {
            if (Dimensionality == null || Caption.Contains(Dimensionality.Caption))
                return String.Format("{0} (id: {1})", Caption, UniqueID);
            return String.Format("{0}.{1} (id: {2})", Dimensionality.Caption, Caption, UniqueID);
        }
    }
    #endregion
}
