/*
 * Holds a slicer whose one parameter is a list of member expressions from a single dimension, with
 * helpers to build it, query its contents, expand it and migrate it to a linked dimension.
 * Parameter events (assign, unassign, append, insert, remove) keep several lazily built caches in
 * step: the level dictionary, the member collection, the split into calculated and regular members
 * and the member-type flags. DetermineSlicerLevels and GetMemberCollection share the parameter
 * value's modification mark, so each one clears the other's cache when it resets that mark.
 * Migration sorts members by whether their level is named in a dimension link and turns each into
 * one or more VirtualMember objects on the other dimension.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Properties;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using System.Linq;


namespace Prism.Libraries.QuestionComposition.Data.Slicers {
	/// <summary>
	/// Slicer over a single parameter, "Members Of The Same Dimension", which is also index 0 of
	/// Parameters; the code uses the name and the index interchangeably. Explicit dimension and
	/// levels, when set, take precedence over what is derived from the members.
	/// </summary>
	public sealed class MemberSlicer: SlicerBase {

		#region CT

		/// <summary>
		/// Throws on a null member, copies its caption onto the slicer and assigns it as the whole
		/// parameter value rather than appending it.
		/// </summary>
		public static MemberSlicer CreateFromMember(IMemberExpression member) {
			if(member == null) throw new ArgumentNullException("member");
			MemberSlicer slicer = new MemberSlicer();
			slicer.Caption = member.Caption;
			slicer.Parameters[0].Assign(member);
			return slicer;
		}

		/// <summary>
		/// Appends members one at a time in index order, so the slicer keeps the enumerator's
		/// order; an empty enumerator yields an empty slicer.
		/// </summary>
		public static MemberSlicer CreateFromMemberEnumerator(IMemberEnumerator members) {
			MemberSlicer slicer = new MemberSlicer();
			for(int i=0; i < members.Count; i++)
				slicer.Parameters[0].Value.Append(members[i]);
			return slicer;
		}

		/// <summary>
		/// Same as the index-based overload, but walks any sequence of assignables in enumeration
		/// order.
		/// </summary>
		public static MemberSlicer CreateFromMemberEnumerator(IEnumerable<IAssignable> members) {
			MemberSlicer slicer = new MemberSlicer();
			foreach(IAssignable member in members)
				slicer.Parameters[0].Value.Append(member);
			return slicer;
		}

		/// <summary>
		/// A null list is accepted and gives an empty slicer, unlike CreateFromMember, which throws
		/// on null.
		/// </summary>
		public static MemberSlicer CreateFromList(IEnumerable<IMemberExpression> list) {
			MemberSlicer slicer = new MemberSlicer();
			if(list != null) {
				foreach(IMemberExpression member in list) {
					slicer.Parameters[0].Value.Append(member);
				}
			}
			return slicer;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Has no input parameter; the members come only from the "Members Of The Same Dimension"
		/// parameter.
		/// </summary>
		public override Parameter InputParameter {
			get {
				return null;
			}
		}

		protected override bool CheckValidityBeforeDeterminingLevels {
			get {
				return false;
			}
		}

		public bool IsHierarchized {
			get {
				return this.isHierarchized;
			}
			set {
				this.isHierarchized = value;
			}
		}

		public override string Name {
			get {
				return "MemberSlicer";
			}
		}

		/// <summary>
		/// The flag is computed lazily: whichever of the three Contains getters runs first calls
		/// CheckContainedMemberTypes, which sets all three flags at once and clears the dirty flag.
		/// </summary>
		public bool ContainsCalculatedMembers {
			get {
				if(this.needToCheckMemberTypes) {
					this.CheckContainedMemberTypes();
					this.needToCheckMemberTypes = false;
				}
				return this.containsCalculatedMembers;
			}
		}

		public bool ContainsRegularMembers {
			get {
				if(this.needToCheckMemberTypes) {
					this.CheckContainedMemberTypes();
					this.needToCheckMemberTypes = false;
				}
				return this.containsRegularMembers;
			}
		}

		public bool ContainsAllMember {
			get {
				if(this.needToCheckMemberTypes) {
					this.CheckContainedMemberTypes();
					this.needToCheckMemberTypes = false;
				}
				return this.containsAllMember;
			}
		}

		/// <summary>
		/// An invalid slicer always reports false; otherwise it returns true as soon as one element
		/// is an EmptyMember, which is what Migrate produces when nothing could be migrated.
		/// </summary>
		public override bool ContainsEmptySlicer {
			get {
				if(this.IsValid) {
					AssignableReadOnlyDictionary elements = this.Parameters[0].Value.AsReadOnlyDictionary;
					for(int i = 0; i < elements.Count; i++) {
						if(elements[i] is EmptyMember) {
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Delegates to GetMemberCollection, which rebuilds the cached collection only when the
		/// parameter value changed or the cache was cleared.
		/// </summary>
		public MemberReadOnlyCollection Members {
			get {
				return this.GetMemberCollection();
			}
		}

		/// <summary>
		/// A null cache means stale; GetContainedMembersByType refills both this and RegularMembers
		/// in a single pass.
		/// </summary>
		public MemberReadOnlyCollection CalculatedMembers {
			get {
				if(this.calculatedMembers == null) {
					this.GetContainedMembersByType();
				}
				return this.calculatedMembers;
			}
		}

		public MemberReadOnlyCollection RegularMembers {
			get {
				if(this.regularMembers == null) {
					this.GetContainedMembersByType();
				}
				return this.regularMembers;
			}
		}

		/// <summary>
		/// True only for a valid slicer holding exactly one element that is an AllMember; with two
		/// elements, even if both are AllMember, it returns false.
		/// </summary>
		public bool IsSingleAllMember {
			get {
				if(!this.IsValid) return false;
				if(this.Parameters["Members Of The Same Dimension"].Value.Count != 1) return false;
				if(this.Parameters["Members Of The Same Dimension"].Value.AsIAssignable is AllMember) return true;
				return false;
			}
		}

		/// <summary>
		/// Counts any single element, so a lone calculated member or AllMember also makes this
		/// true.
		/// </summary>
		public bool IsSingleMember {
			get {
				if(!this.IsValid) return false;
				if(this.Parameters["Members Of The Same Dimension"].Value.Count != 1) return false;
				return true;
			}
		}

		#endregion


		#region Construction and Cleanup

		/// <summary>
		/// Delegates with a null dimension and no levels, so no data source is found and
		/// explicitLevels stays null.
		/// </summary>
		public MemberSlicer(): this(null as IDimension, new ILevel[0] {}) {}

		/// <summary>
		/// The data source comes from the dimension, or else from the first level's dimension.
		/// Explicit levels are recorded only when such a data source exists, so a dimension whose
		/// ParentDataSource is null causes the levels to be ignored. Duplicates are skipped; for
		/// example, levels A, A, B give the dictionary A, B.
		/// </summary>
		public MemberSlicer(IDimension dimension, params ILevel[] levels) {
			this.explicitDimension = dimension;
			DataSource ds = null;
			if(dimension != null) {
				ds = dimension.ParentDataSource;
			}
			else if(levels != null && levels.Length > 0) {
				ds = levels[0].ParentDimension.ParentDataSource;
			}
			if(ds != null) {
				if(levels != null && levels.Length > 0) {
					this.explicitLevels = new LevelDictionary();
					for(int i = 0; i < levels.Length; i++) {
						if(!this.explicitLevels.Contains(levels[i])) {
							this.explicitLevels.Add(levels[i]);
						}
					}
				}
			}
			this.internalLevels = null;
			this.members = null;
		}

		/// <summary>
		/// Same logic as the params-array constructor, but reads the levels from a read-only
		/// collection through Count and the indexer.
		/// </summary>
		public MemberSlicer(IDimension dimension, LevelReadOnlyCollection levels) {
			this.explicitDimension = dimension;
			DataSource ds = null;
			if(dimension != null) {
				ds = dimension.ParentDataSource;
			}
			else if(levels != null && levels.Count > 0) {
				ds = levels[0].ParentDimension.ParentDataSource;
			}
			if(ds != null) {
				if(levels != null && levels.Count > 0) {
					this.explicitLevels = new LevelDictionary();
					for(int i = 0; i < levels.Count; i++) {
						if(!this.explicitLevels.Contains(levels[i])) {
							this.explicitLevels.Add(levels[i]);
						}
					}
				}
			}
			this.internalLevels = null;
			this.members = null;
		}

		/// <summary>
		/// Chains to the parameterless constructor first, then overrides the unique ID and the
		/// explicit dimension.
		/// </summary>
		internal MemberSlicer(UalSession session, IDimension dimension, string uniqueId): this() {
			this.uniqueID = uniqueId;
			this.explicitDimension = dimension;
			
			this.internalLevels = null;
			this.members = null;
		}

		#endregion


		#region Contains Info and Collections Population


		/// <summary>
		/// All three flags are reset first, so an unassigned parameter leaves them all false. An
		/// AllMember counts as calculated and also sets containsAllMember. The loop stops as soon
		/// as both regular and calculated members have been seen, so any elements after that point
		/// are not inspected.
		/// </summary>
		private void CheckContainedMemberTypes() {
			this.containsRegularMembers = false;
			this.containsCalculatedMembers = false;
			this.containsAllMember = false;
			if(this.Parameters[0].IsAssigned) {
				AssignableReadOnlyDictionary memberExpressions = this.Parameters[0].Value.AsReadOnlyDictionary;
				for(int i=0; i < memberExpressions.Count && (!this.containsRegularMembers || !this.containsCalculatedMembers); i++) {
					
					if(memberExpressions[i] is CalculatedMember) {
						this.containsCalculatedMembers = true;
					}
					else if(memberExpressions[i] is AllMember) {
						//--->  Members that are calculated
						this.containsCalculatedMembers = true;
						this.containsAllMember = true;
					}
					else {
						this.containsRegularMembers = true;
					}
				}
			}
		}


		/// <summary>
		/// Only elements that are IMember are sorted, so member functions and other expressions end
		/// up in neither list. An AllMember goes with the calculated members. An invalid slicer
		/// gets two empty collections, not null, so the getters do not try again.
		/// </summary>
		private void GetContainedMembersByType() {
			if(this.IsValid) {
				this.calculatedMembers = new MemberReadOnlyCollection();
				this.regularMembers = new MemberReadOnlyCollection();
				AssignableReadOnlyDictionary memberExpressions = this.Parameters[0].Value.AsReadOnlyDictionary;
				for(int i=0; i < memberExpressions.Count; i++) {
					if(memberExpressions[i] is IMember) {
						if(memberExpressions[i] is CalculatedMember || memberExpressions[i] is AllMember) {
							this.calculatedMembers.Add(memberExpressions[i] as IMember);
						}
						else {
							this.regularMembers.Add(memberExpressions[i] as IMember);
						}
					}
				}
			}
			else {
				this.calculatedMembers = new MemberReadOnlyCollection();
				this.regularMembers = new MemberReadOnlyCollection();
			}
		}


		#endregion


		#region Event handlers for parameters

		/// <summary>
		/// A new value replaces the old one entirely, so the level dictionary is rebuilt from
		/// scratch and deduplicated by level UniqueName. Every element is cast to
		/// IMemberExpression, and the type flags and member caches are marked stale.
		/// </summary>
		protected override void OnParameterAssigned(Parameter sender, ParameterAssignmentEventArgs e) {
			base.OnParameterAssigned(sender, e);
			//--->  Add the level of each member explicitly to the internal level collection
			this.internalLevels = new LevelDictionary();
			AssignableReadOnlyDictionary members = e.Value.AsReadOnlyDictionary;
			for(int i = 0; i < members.Count; i++) {
				ILevel level = ((IMemberExpression)members[i]).ParentLevel;
				if(!this.internalLevels.Contains(level.UniqueName)) {
					this.internalLevels.Add(level);
				}
			}
			//--->  Signal the need to check the contains new member types
			this.needToCheckMemberTypes = true;
			//--->  Reset member collections
			this.regularMembers = null;
			this.calculatedMembers = null;
			//--->  Reset member collection
			this.members = null;
		}

		/// <summary>
		/// Drops every cache; needToCheckMemberTypes forces a fresh CheckContainedMemberTypes,
		/// which also resets containsAllMember, so that flag needs no reset here.
		/// </summary>
		protected override void OnParameterUnassigned(Parameter sender, ParameterEventArgs e) {
			base.OnParameterUnassigned(sender, e);
			this.internalLevels = null;
			this.containsCalculatedMembers = false;
			this.containsRegularMembers = false;
			this.calculatedMembers = null;
			this.regularMembers = null;
			this.needToCheckMemberTypes = true;
			this.members = null;
		}

		/// <summary>
		/// Appends are handled incrementally: the new members' levels are added and their types are
		/// folded into the flags, instead of rescanning the whole list. The split member lists and
		/// the member collection are still cleared, because their contents change.
		/// </summary>
		protected override void OnParameterValueAppendedTo(Parameter sender, ParameterValueModifiedEventArgs e) {
			base.OnParameterValueAppendedTo(sender, e);
			//--->  Make sure the internal level collection is initialized
			if(this.internalLevels == null) {
				this.internalLevels = new LevelDictionary();
			}
			//--->  Add the levels of the appended members to the level list
			this.calculatedMembers = null;
			this.regularMembers = null;
			for(int i=0; i < e.Assignables.Length; i++) {
				IMemberExpression member = e.Assignables.GetValue(i) as IMemberExpression;
				if(!this.internalLevels.Contains(member.ParentLevel)) {
					this.internalLevels.Add(member.ParentLevel);
				}
				this.NoteMemberType(member);
			}
			//--->  Reset the member collection
			this.members = null;
		}

		/// <summary>
		/// Insertion changes only position, not the set of levels or types, so the same incremental
		/// update as for appends applies.
		/// </summary>
		protected override void OnParameterValueInsertedTo(Parameter sender, ParameterValueModifiedEventArgs e) {
			base.OnParameterValueInsertedTo(sender, e);
			//--->  Make sure the internal level collection is initialized
			if(this.internalLevels == null) {
				this.internalLevels = new LevelDictionary();
			}
			//--->  Add the levels of the appended members to the level list
			this.calculatedMembers = null;
			this.regularMembers = null;
			for(int i=0; i < e.Assignables.Length; i++) {
				IMemberExpression member = e.Assignables.GetValue(i) as IMemberExpression;
				if(!this.internalLevels.Contains(member.ParentLevel)) {
					this.internalLevels.Add(member.ParentLevel);
				}
				this.NoteMemberType(member);
			}
			//--->  Reset the member collection
			this.members = null;
		}

		/// <summary>
		/// Updates the type flags for one appended or inserted member.
		/// </summary>
		private void NoteMemberType(IMemberExpression member) {
			// Flags are updated only while they are current; when a full recheck is already
			// pending, CheckContainedMemberTypes will recompute them from the complete list, so
			// any change made here would be overwritten.
			if(!this.needToCheckMemberTypes) {
				if(!this.containsCalculatedMembers && (member is CalculatedMember || member is AllMember)) {
					this.containsCalculatedMembers = true;
				}
				if(member is AllMember) {
					this.containsAllMember = true;
				}
				// An AllMember is counted as calculated here, as in
				// CheckContainedMemberTypes.
				if(!this.containsRegularMembers && !(member is CalculatedMember) && !(member is AllMember)) {
					this.containsRegularMembers = true;
				}
			}
		}

		/// <summary>
		/// A removed member may have been the last one on its level or of its type, and that can't
		/// be undone incrementally, so the levels and flags are rebuilt lazily on next use.
		/// </summary>
		protected override void OnParameterValueRemovedFrom(Parameter sender, ParameterValueModifiedEventArgs e) {
			base.OnParameterValueRemovedFrom(sender, e);
			//--->  Re-initialize the internal level collection
			this.internalLevels = null;
			this.needToCheckMemberTypes = true;
			this.calculatedMembers = null;
			this.regularMembers = null;
			this.members = null;
		}

		/// <summary>
		/// Creates the single parameter, which accepts both members and measures.
		/// </summary>
		protected override ParameterDictionary InitializeParameters() {
			ParameterDictionary parameters = new ParameterDictionary();
			Parameter parameter = new Parameter(this, "Members Of The Same Dimension", ParameterValueTypes.Member | ParameterValueTypes.Measure, true);
			parameters.Add(parameter);
			return parameters;
		}

		/// <summary>
		/// Dimensionality, levels and scope are all taken from the one member-list parameter.
		/// </summary>
		protected override StringCollection GetParametersThatDefineDimensionality() {
			return new StringCollection() { "Members Of The Same Dimension" };
		}

		protected override StringCollection GetParametersThatDefineLevels() {
			return new StringCollection() { "Members Of The Same Dimension" };
		}

		protected override StringCollection GetParametersThatDefineScope() {
			return new StringCollection() { "Members Of The Same Dimension" };
		}

		/// <summary>
		/// Reads the parameter value as a single assignable and takes its dimension's data source;
		/// an unassigned parameter gives null.
		/// </summary>
		protected override DataSource DetermineSlicerDataSource() {
			if(this.Parameters["Members Of The Same Dimension"].IsAssigned) {
				IMemberExpression member = this.Parameters[0].Value.AsIAssignable as IMemberExpression;
				return member.ParentDimension.ParentDataSource;
			}
			return null;
		}

		/// <summary>
		/// An explicit dimension, set by a constructor, SetDimensionality or cloning, wins over the
		/// dimension of the assigned members.
		/// </summary>
		protected override IDimension DetermineSlicerDimensionality() {
			if(this.explicitDimension != null) {
				return this.explicitDimension;
			}
			if(this.Parameters["Members Of The Same Dimension"].IsAssigned) {
				IMemberExpression member = this.Parameters[0].Value.AsIAssignable as IMemberExpression;
				return member.ParentDimension;
			}
			return null;
		}

		/// <summary>
		/// Explicit levels are used only while no members are assigned. Otherwise the dictionary is
		/// rebuilt when the value's modification mark is set or the cache is null. An AllFunction
		/// stands in for the first member of its dimension's first level. Member functions are
		/// skipped, except NowFunction, so their levels are not counted.
		/// </summary>
		protected override LevelDictionary DetermineSlicerLevels() {
			if(!this.Parameters[0].IsAssigned && this.explicitLevels != null) {
				return this.explicitLevels;
			}
			AssignableReadOnlyDictionary members = this.Parameters["Members Of The Same Dimension"].Value.AsReadOnlyDictionary;
			//--->  When a change to the contained members has been made, the level collection needs to be rebuilt.
			if(members.ModifiedSinceLastMark || this.internalLevels == null) {
				this.internalLevels = new LevelDictionary();
				for(int i=0; i < members.Count; i++) {
					IMemberExpression member = members[i] as IMemberExpression;
					if(member is AllFunction) {
						member = member.ParentDimension.Levels[0].Members[0];
					}
					if(!(member is IMemberFunction) || member is NowFunction) {
						if(!this.internalLevels.Contains(member.ParentLevel.UniqueName)) {
							this.internalLevels.Add(member.ParentLevel);
						}
					}
				}
				// The modification mark is shared with GetMemberCollection; resetting it below
				// would hide the change from that method, so its cache is cleared here to force a
				// rebuild.
				this.members = null;
				members.ResetModificationMark();
			}
			return this.internalLevels;
		}

		/// <summary>
		/// Sets only the field; it does not notify anything or clear the level caches.
		/// </summary>
		internal override void SetDimensionality(IDimension dimension) {
			this.explicitDimension = dimension;
		}

		internal void SetLevels(LevelDictionary levels) {
			this.explicitLevels = levels;
		}

		#endregion


		#region Cloneable / Cloneable<>

		/// <summary>
		/// Copies the computed Dimensionality into the clone's explicit dimension, so the clone
		/// keeps this dimension even if its members would resolve differently. The explicit levels
		/// and data source are passed on too.
		/// </summary>
		public override ISlicer DeepClone(bool keepID) {
			MemberSlicer slicer = base.DeepClone(keepID) as MemberSlicer;
			slicer.SetDimensionality(this.Dimensionality);
			slicer.SetLevels(this.explicitLevels);
			slicer.SetDataSource(this.DataSource);
			return slicer;
		}
		public override ISlicer DeepClone() {
			return this.DeepClone(false);
		}

		/// <summary>
		/// Unlike DeepClone, does not pass on the explicit levels; only dimensionality and data
		/// source are set.
		/// </summary>
		public override ISlicer ShallowClone() {
			MemberSlicer slicer = base.ShallowClone() as MemberSlicer;
			slicer.SetDimensionality(this.Dimensionality);
			slicer.SetDataSource(this.DataSource);
			return slicer;
		}

		#endregion


		#region MemberContainer


		/// <summary>
		/// Rebuilds when the value's modification mark is set or the cache is null. An element that
		/// is not IMember gives null from the as-cast, and that null is added as is. Because the
		/// mark is shared with DetermineSlicerLevels, the level cache is cleared before the mark is
		/// reset.
		/// </summary>
		public MemberReadOnlyCollection GetMemberCollection() {
			AssignableReadOnlyDictionary rod = this.Parameters["Members Of The Same Dimension"].Value.AsReadOnlyDictionary;
			if(rod.ModifiedSinceLastMark || this.members == null) {
				this.members = new MemberReadOnlyCollection();
				for(int i=0; i < rod.Count; i++) {
					IMember member = rod[i] as IMember;
					this.members.Add(member);
				}
				this.internalLevels = null;
				rod.ResetModificationMark();
			}
			return this.members;
		}

		/// <summary>
		/// Keeps the first slicer's order and matches members by Key.ToString(); for example, first
		/// slicer A, B, C and second slicer C, A give a result of A, C.
		/// </summary>
		public static MemberSlicer Intersection(MemberSlicer memberSlicer1, MemberSlicer memberSlicer2) {
			MemberSlicer resultSlicer = new MemberSlicer();
			for(int i=0; i < memberSlicer1.Members.Count; i ++) {
				if(memberSlicer2.Members.Contains(memberSlicer1.Members[i].Key.ToString())) {
					resultSlicer.Parameters["Members Of The Same Dimension"].Value.Append(memberSlicer1.Members[i]);
				}
			}
			return resultSlicer;
		}

		#endregion


		#region MultiDimensionalityQueryableSource


		public override MemberSlicer GetMembers() {
			return this.GetMembers(MemberEvaluationMethods.Regular, null);
		}

		public override MemberSlicer GetMembers(SlicerCollection scope) {
			return this.GetMembers(MemberEvaluationMethods.Regular, scope);
		}

		/// <summary>
		/// Only Regular evaluation is supported. With no scope, the slicer returns itself, not a
		/// copy, unless it holds a VirtualMember; in that case a data reader is run and the first
		/// foreground member of each row is appended to a new slicer. A non-empty scope is handed
		/// to the base class.
		/// </summary>
		public override MemberSlicer GetMembers(MemberEvaluationMethods memberEvaluationMethod, SlicerCollection scope) {
			if(memberEvaluationMethod != MemberEvaluationMethods.Regular) {
			    throw new NotImplementedException(memberEvaluationMethod.ToString());
			}
			if(scope == null || scope.Count == 0) {
				AssignableReadOnlyDictionary members = this.Parameters[0].Value.AsReadOnlyDictionary;
				for(Int32 i = 0; i < members.Count; i++) {
					if(members[i] is VirtualMember) {
						UalDataReader reader = SlicerBase.CreateDataReader(this, scope);
						MemberSlicer resultSlicer = new MemberSlicer();
						while(reader.Read()) {
							resultSlicer.Parameters[0].Value.Append(reader.ForegroundMembers[0]);
						}
						reader.Close();
						return resultSlicer;
					}
				}
				return this;
			}
			else {
				return base.GetMembers(memberEvaluationMethod, scope);
			}
		}

		/// <summary>
		/// A shortcut is taken only for Regular evaluation with no calculations above or below and
		/// no VirtualMember: the same member dictionary is assigned to a new slicer without a
		/// query. All other cases go to the base class.
		/// </summary>
		public override MemberSlicer GetMembers(MemberEvaluationMethods memberEvaluationMethod) {
			if(!this.IsValid) {
				throw new System.InvalidOperationException("Cannot perform this operation on an invalid Slicer.");
			}
			if(memberEvaluationMethod == MemberEvaluationMethods.Regular && this.CalculationsAbove.Count + this.CalculationsBelow.Count == 0) {
				AssignableReadOnlyDictionary members = this.Parameters[0].Value.AsReadOnlyDictionary;
				for(Int32 i = 0; i < members.Count; i++) {
					if(members[i] is VirtualMember) {
						return base.GetMembers(memberEvaluationMethod);
					}
				}
				MemberSlicer resultSlicer = new MemberSlicer();
				resultSlicer.Parameters[0].Assign(members);
				return resultSlicer;
			}
			return base.GetMembers(memberEvaluationMethod);
		}		


		/// <summary>
		/// Turns one member into virtual members on the level at the other end of a link, according
		/// to the reference types on each side. Caption-to-caption and caption-to-attribute give
		/// one member built from the caption. Attribute-to-caption and attribute-to-attribute give
		/// one member per attribute value; for example, an attribute with three values yields three
		/// virtual members. A source reference type that is neither caption nor attribute falls
		/// through to null.
		/// </summary>
		private List<VirtualMember> QueryScope_CreateVirtualMembers(IMemberExpression member, DimensionLinkItem linkItem, ILevel applicationLevel) {
			if(linkItem.ReferenceType1 != MemberReferenceType.DateTime) {
				ILevel sourceLevel = member.ParentLevel;
				MemberReferenceType sourceLevelRefType = linkItem.GetReferenceType(sourceLevel);
				ILevel otherLevel = linkItem.GetOtherLevel(sourceLevel);
				MemberReferenceType otherLevelRefType = linkItem.GetOtherReferenceType(sourceLevel);
				if(sourceLevelRefType == MemberReferenceType.Caption) {
					if(otherLevelRefType == MemberReferenceType.Caption) {
						return new List<VirtualMember>() {
							new VirtualMember(otherLevel, (member as IMember).Caption, applicationLevel)
						};
					}
					else if(otherLevelRefType == MemberReferenceType.Attribute) {
						IMember srcMember = (IMember) member;
						return new List<VirtualMember>() {
							new VirtualMember(otherLevel, linkItem.GetAttributeName(otherLevel), (srcMember).Caption, applicationLevel)
						};
					}
					else {
						throw new InvalidOperationException("Caption ---> DateTime is not allowed.");
					}
				}
				else if(sourceLevelRefType == MemberReferenceType.Attribute) {
					if(otherLevelRefType == MemberReferenceType.Caption) {
						string srcMemberAttribName = linkItem.GetAttributeName(sourceLevel);
						if(sourceLevel.MemberAttributes.Contains(srcMemberAttribName) == false) {
							throw new InvalidOperationException("Member attribute '" + srcMemberAttribName + "' not found.");
						}
						List<object> allValues = (member as IMember).GetMemberAttributeAllValues(srcMemberAttribName);
						List<VirtualMember> virtualMembers = new List<VirtualMember>();
						for(int i = 0; i < allValues.Count; i++) {
							virtualMembers.Add(new VirtualMember(otherLevel, allValues[i].ToString(), applicationLevel));
						}
						return virtualMembers;
					}
					else if(otherLevelRefType == MemberReferenceType.Attribute) {
						string srcMemberAttribName = linkItem.GetAttributeName(sourceLevel);
						if(sourceLevel.MemberAttributes.Contains(srcMemberAttribName) == false) {
							throw new InvalidOperationException("Member attribute '" + srcMemberAttribName + "' not found.");
						}
						string otherMemberAttribName = linkItem.GetAttributeName(otherLevel);
						List<object> allValues = (member as IMember).GetMemberAttributeAllValues(srcMemberAttribName);
						List<VirtualMember> virtualMembers = new List<VirtualMember>();
						for(int i = 0; i < allValues.Count; i++) {
							virtualMembers.Add(new VirtualMember(otherLevel, otherMemberAttribName, allValues[i].ToString(), applicationLevel));
						}
						return virtualMembers;
					}
					else {
						throw new InvalidOperationException("Attribute ---> DateTime is not allowed.");
					}
				}
			}
			else {
				// For a date-time link, both sides must be date-time. The destination dimension is
				// whichever end of the link is not the member's own dimension, and the destination
				// level is the one with the same level type.
				if(linkItem.ReferenceType2 != MemberReferenceType.DateTime) {
					throw new InvalidOperationException("A DateTime level must be linked to a DateTime level.");
				}
				ITimeDimension srcDimension = member.ParentDimension as ITimeDimension;
				ITimeDimension dstDimension;
				if(linkItem.Level1.ParentDimension == member.ParentDimension) {
					dstDimension = linkItem.Level2.ParentDimension as ITimeDimension;
				}
				else {
					dstDimension = linkItem.Level1.ParentDimension as ITimeDimension;
				}
				IMember timeMember = (IMember) member;
				ILevel dstLevel = dstDimension.GetLevelByType(srcDimension.GetLevelType(member.ParentLevel));
				if(timeMember.HasDateTimeInfo) {
					MemberDateTime date = ((IMember)member).DateTimeInfo;
					// A value of -1 marks a date part as unset. Year plus quarter gives a quarter
					// member; a year alone gives a member built from all date and time fields. No
					// year, or no date info at all, gives null, and callers skip null.
					if(date.Year != -1 && date.Quarter != -1) {
						return new List<VirtualMember>() {
							new VirtualMember(dstLevel, LevelTypes.Time_Quarters, date.Year, date.Quarter)
						};
					}
					else if(date.Year != -1) {
						return new List<VirtualMember>() {
							new VirtualMember(dstLevel, date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second)
						};
					}
					else {
						return null;
					}
				}
				else {
					return null;
				}
			}
			return null;
		}


		/// <summary>
		/// Migrates a member whose own level is not directly linked to the target level. A
		/// date-time link builds its own level-to-level link by level type. When only the source
		/// level is linked, that link is used. Otherwise the member is moved up to an ancestor, or
		/// down to its descendants, on the linked level of its own dimension before converting. If
		/// both levels are linked, no branch matches and the result is empty.
		/// </summary>
		private IAssignableEnumerator QueryScope_MigrateMemberWithoutDirectLevelLink(IMember member, DimensionLinkItemCollection linkItems, ILevel targetLevel) {
			ILevel sourceLevel = member.ParentLevel;

			AssignableReadOnlyDictionary memberExpressions = new AssignableReadOnlyDictionary();

			if(linkItems[0].ReferenceType1 == MemberReferenceType.DateTime) {
				ITimeDimension srcTimeDim = sourceLevel.ParentDimension as ITimeDimension;
				ITimeDimension dstTimeDim = targetLevel.ParentDimension as ITimeDimension;
				ILevel dstDateLvl = dstTimeDim.GetLevelByType(srcTimeDim.GetLevelType(sourceLevel));
				if(dstDateLvl != null && dstTimeDim.HasDateTimeMembers) {
					DimensionLinkItem timeLink = new DimensionLinkItem(sourceLevel, dstDateLvl, MemberReferenceType.DateTime, MemberReferenceType.DateTime);
					List<VirtualMember> virtualMembers = this.QueryScope_CreateVirtualMembers(member, timeLink, null);
					if(virtualMembers != null) {
						for(int k=0; k < virtualMembers.Count; k++) {
							memberExpressions.Add(virtualMembers[k]);
						}
					}
				}
			}
			else if(linkItems.Contains(sourceLevel) && !linkItems.Contains(targetLevel)) {
				DimensionLinkItem linkItem = linkItems.GetForLevel(sourceLevel);
				List<VirtualMember> virtualMembers = this.QueryScope_CreateVirtualMembers(member, linkItem, targetLevel);
				if(virtualMembers != null) {
					for(int k=0; k < virtualMembers.Count; k++) {
						memberExpressions.Add(virtualMembers[k]);
					}
				}
			}
			else if(!linkItems.Contains(sourceLevel) && linkItems.Contains(targetLevel)) {
                DimensionLinkItem linkItem = linkItems.GetForLevel(targetLevel);
                ILevel levelAtOtherDimension = linkItem.GetOtherLevel(targetLevel);

                // A linked level whose ordinal is below the source level's ordinal is reached
                // through the member's single ancestor; otherwise every descendant on that level
                // is converted, which can multiply the results.
                if(levelAtOtherDimension.Ordinal < sourceLevel.Ordinal) {
					IMember ancestor = member.GetAncestor(levelAtOtherDimension);
                    List<VirtualMember> virtualMembers = this.QueryScope_CreateVirtualMembers(ancestor, linkItem, null);
					if(virtualMembers != null) {
						for(int k=0; k < virtualMembers.Count; k++) {
							memberExpressions.Add(virtualMembers[k]);
						}
					}
                }
                else {
					MemberReadOnlyCollection descendants = member.GetDescendants(levelAtOtherDimension);
					for(int i=0; i < descendants.Count; i++) {
                        List<VirtualMember> virtualMembers = this.QueryScope_CreateVirtualMembers(descendants[i], linkItem, null);
						if(virtualMembers != null) {
							for(int k=0; k < virtualMembers.Count; k++) {
								memberExpressions.Add(virtualMembers[k]);
							}
						}
					}
                }
			}
			else if(!linkItems.Contains(sourceLevel) && !linkItems.Contains(targetLevel)) {
				// Neither level is linked directly, so the nearest linked level in the source
				// dimension is chosen and the link's level in that dimension becomes the pivot for
				// the ancestor or descendant step.
				DimensionLinkItem linkItem = this.QueryScope_GetBestLevelLink(linkItems, sourceLevel, targetLevel);
            	ILevel levelAtOtherDimension = linkItem.GetForDimension(sourceLevel.ParentDimension);
                if(levelAtOtherDimension.Ordinal < sourceLevel.Ordinal) {
					IMember ancestor = member.GetAncestor(levelAtOtherDimension);
                    List<VirtualMember> virtualMembers = this.QueryScope_CreateVirtualMembers(ancestor, linkItem, targetLevel);
					if(virtualMembers != null) {
						for(int k=0; k < virtualMembers.Count; k++) {
							memberExpressions.Add(virtualMembers[k]);
						}
					}
                }
                else {
					MemberReadOnlyCollection descendants = member.GetDescendants(levelAtOtherDimension);
					for(int i=0; i < descendants.Count; i++) {
                        List<VirtualMember> virtualMembers = this.QueryScope_CreateVirtualMembers(descendants[i], linkItem, targetLevel);
						if(virtualMembers != null) {
							for(int k=0; k < virtualMembers.Count; k++) {
								memberExpressions.Add(virtualMembers[k]);
							}
						}
					}
                }
			}
            return memberExpressions;
        }


		/// <summary>
		/// With several links, the search first walks from the source level toward index 0, then
		/// walks forward from it, and returns the first linked level found. For example, with the
		/// source at index 3 and links at indexes 1 and 5, index 1 is chosen. If no level is
		/// linked, it throws.
		/// </summary>
		private DimensionLinkItem QueryScope_GetBestLevelLink(DimensionLinkItemCollection linkItems, ILevel sourceLevel, ILevel targetLevel) {
			if(linkItems.Count == 1) {
				return linkItems[0];
			}
			IDimension sourceDimension = sourceLevel.ParentDimension;
			IDimension destDimension = targetLevel.ParentDimension;
			Int32 sourceOrdinal = sourceDimension.Levels.IndexOf(sourceLevel);
			for(Int32 currentOrdinal = sourceOrdinal - 1; currentOrdinal > -1; currentOrdinal--) {
				if(linkItems.Contains(sourceDimension.Levels[currentOrdinal])) {
					return linkItems.GetForLevel(sourceDimension.Levels[currentOrdinal]);
				}
			}
			for(Int32 currentOrdinal = sourceOrdinal + 1; currentOrdinal < sourceDimension.Levels.Count; currentOrdinal++) {
				if(linkItems.Contains(sourceDimension.Levels[currentOrdinal])) {
					return linkItems.GetForLevel(sourceDimension.Levels[currentOrdinal]);
				}
			}
			throw new System.InvalidOperationException();
		}


		/// <summary>
		/// Narrows the links to the target data source, then to this slicer's dimension, and
		/// requires exactly one link. The target levels are the other-dimension ends of that link's
		/// items, and the work is done by the level-based overload.
		/// </summary>
		public override IAssignable Migrate(DimensionLinkCollection dimensionLinks, DataSource targetDataSource, SlicerCollection scope, MigrationPurpose purpose) {
			if(dimensionLinks == null) throw new ArgumentNullException("dimensionLinks");
			if(targetDataSource == null) throw new ArgumentNullException("targetDataSource");
			if(!this.IsValid) throw new InvalidOperationException("Cannot perform this operation on an invalid slicer.");
			DimensionLinkCollection dimLinkSet = dimensionLinks.GetForDataSource(targetDataSource);
			if(dimLinkSet.Count == 0) throw new InvalidOperationException("DimensionLinks not found for specified data source.");
			DimensionLinkCollection dimLinks = dimLinkSet.GetForDimension(this.Dimensionality);
			if(dimLinks.Count == 0) throw new InvalidOperationException("DimensionLinks not found for dimension '" + this.Dimensionality.UniqueName + "'.");
			if(dimLinks.Count > 1) throw new InvalidOperationException("Dimension '" + this.Dimensionality.UniqueName + "' is linked to more than one dimension.");
			DimensionLinkItemCollection dimLinkItems = dimLinks[0].Items.GetForDimension(this.Dimensionality);
			LevelCollection levels = new LevelCollection();
			for(int i=0; i < dimLinkItems.Count; i++) {
				levels.Add(dimLinkItems[i].GetForOtherDimension(this.Dimensionality));
			}
            return this.Migrate(dimensionLinks, levels, scope, purpose);
		}


		/// <summary>
		/// Here levels[0] gives the other dimension and this slicer's dimension is the destination.
		/// Whether the link is date-time is decided from its first item only.
		/// </summary>
		public override IAssignable Migrate(DimensionLinkCollection dimensionLinks, ILevelEnumerator levels, SlicerCollection scope, MigrationPurpose purpose) {
			if(purpose == MigrationPurpose.QueryVisibleAxis) throw new NotSupportedException(purpose.ToString());
			if(dimensionLinks == null) throw new ArgumentNullException("dimensionLinks");
			if(levels == null) throw new ArgumentNullException("levels");
			if(levels.Count == 0) throw new ArgumentException("Argument 'levels' must not be empty.");
			if(!this.IsValid) throw new InvalidOperationException("Cannot perform this operation on an invalid slicer.");
			IDimension sourceDimension = levels[0].ParentDimension;
			IDimension destDimension = this.Dimensionality;
			DimensionLink dimLink = dimensionLinks[sourceDimension, destDimension];
			Boolean sourceDimLinkedToDateTime = (dimLink.Items[0].ReferenceType1 == MemberReferenceType.DateTime);
			if(!dimensionLinks.Contains(sourceDimension, destDimension)) {
				throw new InvalidOperationException("There is no link between dimensions '" + destDimension.UniqueName + "' and '" + sourceDimension.UniqueName + "'.");
			}
			AssignableReadOnlyDictionary memberExpressions = this.Parameters[0].Value.AsReadOnlyDictionary;
			// The fractional sizes are only initial capacities. Aggregating calculated members are
			// set aside, non-aggregating ones throw, and every other element, including AllMember
			// and functions, goes into memberCalculated.
			ArrayList memberCalculated = new ArrayList((int)(0.75 * memberExpressions.Count));
			ArrayList memberAggregation = new ArrayList((int)(0.25 * memberExpressions.Count));
			for(int i = 0; i < memberExpressions.Count; i++) {
				if(memberExpressions[i] is CalculatedMember) {
					if((memberExpressions[i] as CalculatedMember).IsAggregation) {
						memberAggregation.Add(memberExpressions[i]);
					}
					else {
						throw new InvalidOperationException("Cannot migrate non-aggregation calculated members.");
					}
				}
				else {
					memberCalculated.Add(memberExpressions[i]);
				}
			}

			#region If member aggregation is used

			// Without aggregations the slicer migrates its own members. Otherwise a new slicer
			// gets the plain members first, then the expansion of each aggregation's slicer within
			// the given scope, so aggregates are migrated as their underlying members.
			MemberSlicer migratableMembersSlicer = null;
			if(memberAggregation.Count == 0) {
				migratableMembersSlicer = this;
			}
			else {
				migratableMembersSlicer = new MemberSlicer();
				for(int i=0; i < memberCalculated.Count; i++) {
					migratableMembersSlicer.Parameters[0].Value.Append(memberCalculated[i] as IAssignable);
				}
				for(int i=0; i < memberAggregation.Count; i++) {
					CalculatedMember cm = memberAggregation[i] as CalculatedMember;
					ISlicer aggregatedSlicer = cm.AggregatedSlicer;
					MemberSlicer expandedMemberSlicer = aggregatedSlicer.GetMembers(scope);
					migratableMembersSlicer.Parameters[0].Value.Append(expandedMemberSlicer.Parameters[0].Value.AsReadOnlyDictionary);
				}
			}
			memberCalculated.Clear();
			memberAggregation.Clear();

			#endregion
			
			#region Separate whether calculated members should be migrated or not
			
			// The two lists are cleared above and reused under new names, so their earlier
			// contents can't leak into this stage.
			ArrayList membersForScopeMigration = memberCalculated;
			ArrayList membersToKeepUntouched = memberAggregation;
			if(!System.Object.ReferenceEquals(migratableMembersSlicer, this) || dimLink.Dimension1.DimensionType == DimensionTypes.Time) {
				memberExpressions = migratableMembersSlicer.Parameters[0].Value.AsReadOnlyDictionary;
			}
			for(int i=0; i < memberExpressions.Count; i++) {
				IMemberExpression member = memberExpressions[i] as IMemberExpression;
				ILevel level = member.ParentLevel;
				// Members on a linked level, or every member when the link is date-time, are
				// converted directly. All others go through the indirect path for each target
				// level.
				if(dimLink.Items.Contains(level) || sourceDimLinkedToDateTime) {
					membersForScopeMigration.Add(member);
				}
				else {
					membersToKeepUntouched.Add(member);
				}
			}

			#endregion

			AssignableReadOnlyDictionary migratedMembers = new AssignableReadOnlyDictionary();

			#region Migrate members with a direct level link

			for(int i=0; i < membersForScopeMigration.Count; i++) {
				IMemberExpression member = membersForScopeMigration[i] as IMemberExpression;
				ILevel sourceLevel = member.ParentLevel;
				DimensionLinkItem linkItem;
				// With a date-time link there is a single item, so the first one is used whatever
				// the member's level is.
				if(sourceDimLinkedToDateTime) {
					linkItem = dimLink.Items[0];
				}
				else {
					linkItem = dimLink.Items.GetForLevel(sourceLevel);
				}
				List<VirtualMember> virtualMembers = this.QueryScope_CreateVirtualMembers(membersForScopeMigration[i] as IMemberExpression, linkItem, null);
				if(virtualMembers != null) {
					for(int k=0; k < virtualMembers.Count; k++) {
						migratedMembers.Add(virtualMembers[k]);
					}
				}
			}
			
			#endregion

			#region Migrate the rest

			for(int i=0; i < membersToKeepUntouched.Count; i++) {
				IMember member = membersToKeepUntouched[i] as IMember;
				ILevel sourceLevel = member.ParentLevel;
				for(int j=0; j < levels.Count; j++) {
					ILevel targetLevel = levels[j];
					// Level pairs the link already connects directly are skipped; every other
					// target level gets the indirect migration.
					if(!dimLink.Items.Contains(sourceLevel, targetLevel)) {
						IAssignableEnumerator virtualMembers = this.QueryScope_MigrateMemberWithoutDirectLevelLink(member, dimLink.Items, targetLevel);
						for(int k=0; k < virtualMembers.Count; k++) {
							migratedMembers.Add(virtualMembers[k]);
						}
					}
				}
			}
			
			#endregion

			// When nothing could be migrated, the result is a slicer holding one EmptyMember on
			// this slicer's first level instead of an empty slicer, which ContainsEmptySlicer
			// reports.
			MemberSlicer output = null;
			if(migratedMembers.Count > 0) {
				output = new MemberSlicer();
				output.Parameters[0].Assign(migratedMembers);
			}
			else {
				output = MemberSlicer.CreateFromMember(new EmptyMember(this.GetLevels()[0]));
			}
			return output;
		}

		/// <summary>
		/// Same as the data-source overload, except that the links are first filtered by the target
		/// dimension.
		/// </summary>
		public override IAssignable Migrate(DimensionLinkCollection dimensionLinks, IDimension targetDimension, SlicerCollection scope, MigrationPurpose purpose) {
			if(dimensionLinks == null) throw new ArgumentNullException("dimensionLinks");
			if(targetDimension == null) throw new ArgumentNullException("targetDimension");
			if(!this.IsValid) throw new InvalidOperationException("Cannot perform this operation on an invalid slicer.");
			DimensionLinkCollection dimLinkSet = dimensionLinks.GetForDimension(targetDimension);
			if(dimLinkSet.Count == 0) throw new InvalidOperationException("DimensionLinks not found for specified data source.");
			DimensionLinkCollection dimLinks = dimLinkSet.GetForDimension(this.Dimensionality);
			if(dimLinks.Count == 0) throw new InvalidOperationException("DimensionLinks not found for dimension '" + this.Dimensionality.UniqueName + "'.");
			if(dimLinks.Count > 1) throw new InvalidOperationException("Dimension '" + this.Dimensionality.UniqueName + "' is linked to more than one dimension.");
			DimensionLinkItemCollection dimLinkItems = dimLinks[0].Items.GetForDimension(this.Dimensionality);
			LevelCollection levels = new LevelCollection();
			for(int i=0; i < dimLinkItems.Count; i++) {
                levels.Add(dimLinkItems[i].GetForOtherDimension(this.Dimensionality));
			}
            return this.Migrate(dimensionLinks, levels, scope, purpose);
		}

		/// <summary>
		/// An invalid slicer reports an invalid element. Otherwise each element is cast to
		/// IMigrationCapable and tested in order, and the first result other than CanMigrate is
		/// returned.
		/// </summary>
		public override MigrationTestResult TestMigration(IDimension dimension) {
			if(dimension == null) throw new ArgumentNullException("dimension");
			if(!this.IsValid) return MigrationTestResult.CannotMigrate_InvalidUalElement;
			AssignableReadOnlyDictionary membersAndCalcuations = this.Parameters[0].Value.AsReadOnlyDictionary;
			for(int i=0; i < membersAndCalcuations.Count; i++) {
				IMigrationCapable child = membersAndCalcuations[i] as IMigrationCapable;
				MigrationTestResult result = child.TestMigration(dimension);
				if(result != MigrationTestResult.CanMigrate) {
					return result;
				}
			}
			return MigrationTestResult.CanMigrate;
		}


		#endregion


		
		#region Members

		/// <summary>
		/// The element is cast with as, so an element that is not IAssignable is appended as null.
		/// </summary>
		public void AddUAL(IMetadataElement ualElement) {
			IAssignable member = ualElement as IAssignable;
			this.Parameters["Members Of The Same Dimension"].Value.Append(member);
		}

		public void InsertUAL(Int32 index, IMember ualElement) {
			IAssignable member = ualElement as IAssignable;
			this.Parameters["Members Of The Same Dimension"].Value.Insert(index, member);
		}

		public void RemoveUAL(IMember ualElement) {
			IAssignable member = ualElement as IAssignable;
			this.Parameters["Members Of The Same Dimension"].Value.Remove(member);
		}

		public void RemoveUALAt(Int32 index) {
			this.Parameters["Members Of The Same Dimension"].Value.RemoveAt(index);
		}

		/// <summary>
		/// Finds the original's position by unique name in Members, removes it and inserts the
		/// replacement at the same index, so the order is kept.
		/// </summary>
		public void ReplaceUAL(IMember original, IMember newElement) {
			Int32 index = this.Members.IndexOf(original.UniqueName);
			this.RemoveUALAt(index);
			this.InsertUAL(index, newElement);
		}

		#endregion

		#region Private Members

		private Boolean isHierarchized = false;
		/// <summary>
		/// Starts true so the first Contains query computes the flags; while it is true,
		/// NoteMemberType leaves the flags alone.
		/// </summary>
		private bool needToCheckMemberTypes = true;
		private bool containsCalculatedMembers;
		private bool containsRegularMembers;
		private bool containsAllMember;
		/// <summary>
		/// The split member lists, where null means stale; they are rebuilt together by
		/// GetContainedMembersByType.
		/// </summary>
		private MemberReadOnlyCollection calculatedMembers;
		private MemberReadOnlyCollection regularMembers;
		private Int32 queryResultIndex = -1;
		internal IDimension explicitDimension;
		/// <summary>
		/// Levels given by a constructor, SetLevels or cloning; DetermineSlicerLevels uses them
		/// only while the parameter is unassigned.
		/// </summary>
		private LevelDictionary explicitLevels;
		/// <summary>
		/// Levels derived from the assigned members; null means they must be rebuilt, and
		/// GetMemberCollection clears it whenever it rebuilds the members.
		/// </summary>
		private LevelDictionary internalLevels;
		/// <summary>
		/// Cached member view built by GetMemberCollection; every parameter event sets it to null.
		/// </summary>
		private MemberReadOnlyCollection members;
		#endregion
	}
}
