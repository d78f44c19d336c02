/*
 * Static helpers that build, combine, copy and store Set objects for query composition. Intersect,
 * Union and Exclude first check that both sets exist and share the same dimensionality object,
 * then handle empty and all-member sets directly. Otherwise they either grow an existing custom
 * composite set in place and return it, or wrap both inputs in a new composite set. Join uses
 * these operations to reduce a collection to one set per dimension. Serialization writes one inner
 * block per data source under a root node carrying a count, and deserialization reads back that
 * same node sequence.
 */
using System;
using System.Xml;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using LanveRel.IntelliAppServices.Data;

using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Documents;


using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;


namespace LanveRel.IntelliAppServices.Tools
{
    /// <summary>
    /// Exposes multiple operations on set Objects (set operations).
    /// </summary>
    public static partial class SetTools
	{
		#region CONSTANTS //
		/// <summary>
		/// Root element name, written first on save and checked on load.
		/// </summary>
		public const String XmlSetsRootNode = "SetsRoot";
        /// <summary>
        /// Element name for each per-data-source block under the root.
        /// </summary>
        public const String XmlSetInnerCollectionNode = "SetsInner";
        /// <summary>
        /// Two characters not allowed in set/slicer caption
        /// </summary>
        public static readonly char[] InvalidCaptionChars = new char[] { '[', ']' };

        #endregion //



        #region PUBLIC //
        /// <summary>
        /// Create a set that contains all member (set whose slicer is an empty member slicer).
        /// </summary>
        /// <param name="d">The Dimension of the set.</param>
        public static Set CreateAllMembersSet(this IDimension d)
        {
            // The caption comes from the dimension's resolved "all" caption, so an all-members set
            // is labelled like the dimension rather than with a generated title.
            return new AllMemberSet(d, MetadataCaptions.ResolveAllDimensionCaption(d));
        }

        /// <summary>
        /// Creates groups by unifying all the member with its dimension and also create a groups with all measures. 
        /// </summary>
        /// <param name="members">The members used to create the groups.</param>
        public static SetCollection CreateGroups(this IEnumerable<IMember> members, bool supportMeasuresGroup)
        {
            // A null input gives an empty collection instead of null, so callers can iterate the
            // result without a check.
            SetCollection groups = new SetCollection();
            if (members == null)
            {
                return groups;
            }

            // Holds the single group built for each dimension, so later members of that dimension
            // go into it rather than into a new set. Groups appear in the result in the order
            // their dimension is first seen.
            Dictionary<IDimension, Set> grouping = new Dictionary<IDimension, Set>();
            Set group;
            Parameter parameter;

            foreach (IMember member in members)
            {
                // Measure members are skipped entirely unless the caller enables a measures group.
                if (!supportMeasuresGroup && member.ParentDimension.DimensionType == DimensionTypes.Measure)
                {
                    continue;
                }

                // The first member of a dimension seeds a new member slicer. Later members are
                // appended to that slicer's parameter.
                if (!grouping.TryGetValue(member.ParentDimension, out group))
                {
                    group = new Set(MemberSlicer.CreateFromMember(member));
                    // The timestamp is in UTC ticks, matching the other creation paths in this
                    // class.
                    group.LastModified = DateTime.Now.ToUniversalTime().Ticks;
                    group.IsCustomGroup = true;
                    grouping.Add(member.ParentDimension, group);
                    groups.Add(group);
                }
                else
                {
                    // The key must match the member slicer's parameter name exactly, because the
                    // parameter is looked up by this string.
                    parameter = group.Members.Parameters["Members Of The Same Dimension"];

                    // Duplicates are compared by UniqueID. For example, members A1, A2, A1 and B1
                    // from dimensions A and B produce two groups: A with {A1, A2} and B with {B1}.
                    if (! parameter.Value.ContainsUniqueId(member.UniqueID))
                    {
                        parameter.Value.Append(member);
                    }
                }
            }

            // Captions are assigned only after every member has been added, so each title reflects
            // the full membership. The set and its slicer receive the same caption.
            for (int i = 0; i < groups.Count; i++)
            {
                groups[i].Caption = groups[i].Slicer.Caption = SlicerTools.GetSlicerInitTitle(groups[i].Slicer);
            }

            return groups;
        }

        /// <summary>
        /// Compare two set to know if they are the same or not.
        /// </summary>
        /// <param name="a">The first set.</param>
        /// <param name="b">The second set.</param>
        public static Boolean IsEqual(this Set a, Set b)
        {
            // Equality depends only on the slicers, so sets that differ only in caption, tag or
            // description compare as equal.
            return AssignableTools.IsEqual(a.Slicer, b.Slicer);
        }

        /// <summary>
        /// Creates the sets based on an assignable collection.
        /// </summary>
        /// <param name="assignables">The assignable collection.</param>
        public static SetCollection CreateSets(IEnumerable<IAssignable> assignables)
        {
            if (assignables == null)
            {
                return new SetCollection(0);
            }

            SetCollection sets = new SetCollection();
            ISlicer slicer;

            foreach (IAssignable set in assignables)
            {
                // Member expressions are wrapped in a new member slicer. A Set contributes its own
                // slicer, which is shared rather than copied, and any other assignable is used as
                // the slicer itself.
                if (set is IMemberExpression)
                {
                    slicer = MemberSlicer.CreateFromMember(set as IMemberExpression);
                }
                else if (set is Set)
                {
                    slicer = (set as Set).Slicer;
                }
                else
                {
                    slicer = set as ISlicer;
                }

                sets.Add(new Set(slicer) { LastModified = DateTime.Now.ToUniversalTime().Ticks });
            }

            return sets;
        }

        /// <summary>
        /// Create a set collection out of a slicer collection.
        /// </summary>
        /// <param name="slicers">The slicer Object containing the element of the set collection.</param>
        /// <param name="clone">If we need to clone the slicer.</param>
        public static SetCollection CreateSets(this SlicerCollection slicers, Boolean clone)
        {
            // Null and empty inputs both return an empty collection with zero capacity.
            if (slicers == null || slicers.Count == 0)
            {
                return new SetCollection(0);
            }

            SetCollection sets = new SetCollection(slicers.Count);

            for (Int32 i = 0; i < slicers.Count; i++)
            {
                // When clone is false, each new set shares its slicer instance with the input
                // collection, so later changes to the slicer appear in both.
                sets.Add(new Set(clone ? slicers[i].DeepClone(true) : slicers[i]) { LastModified = DateTime.Now.ToUniversalTime().Ticks });
            }

            return sets;
        }

        /// <summary>
        /// Determine if the current set is a measures set.
        /// </summary>
        /// <param name="set">The Object to check.</param>
		public static Boolean IsMeasures(Set set)
		{
			// Returns false, without throwing, when the set or its dimensionality is null.
			return set != null && set.Dimensionality != null && set.Dimensionality.DimensionType == DimensionTypes.Measure;
		}

		/// <summary>
		/// Duplicate a set, adding the word copy to the caption.
		/// </summary>
		/// <param name="set">The Object to duplicate.</param>
		public static Set Duplicate(Set set)
		{
			PrismNullArgumentException.VerifyNotNull(set, "set");

			// The new caption is generated from the captions of the existing sets in the same
			// dimensionality, with the source caption as its base.
			String caption = TitleGeneratorFactory.GenerateNewTitle(MetadataCache.Instance.GetSetsCaptions(set.Dimensionality), set.Caption); 
			// Each duplicate gets a fresh GUID tag. Custom sets get the same kind of tag with a
			// "CST" prefix.
			String tag = Guid.NewGuid().ToString();
			if(set.IsCustom)
				tag = "CST" + Guid.NewGuid().ToString();
			
			// Creates an empty slicer of the same runtime type by reflection. This needs a public
			// parameterless constructor, and the type must derive from SlicerBase for the cast to
			// succeed.
			SlicerBase slicer = set.Slicer.GetType().Assembly.CreateInstance(set.Slicer.GetType().ToString()) as SlicerBase;

			// Parameters are matched by index, which relies on a new slicer of the same type
			// having the same parameter order. Only assigned parameters are copied, and their
			// values are deep-cloned so the duplicate shares no assignables with the source.
			for (Int32 i = 0; i < set.Slicer.Parameters.Count; i++)
			{
				if (set.Slicer.Parameters[i].IsAssigned)
				{
					IAssignableEnumerator assignables = set.Slicer.Parameters[i].Value.GetActualValues;
					AssignableCollection clones = new AssignableCollection(assignables.Count);
					for (Int32 j = 0; j < assignables.Count; j++)
					{
						clones.Add(assignables[j].DeepClone(true));
					}
					slicer.Parameters[i].Assign(clones);
				}
			}
            
            // Calculated members are rebuilt with the new slicer as their owner rather than
            // cloned, so they do not point back to the source slicer.
            for (Int32 i = 0; i < set.Slicer.CalculationsAbove.Count; i++)
            {
                CalculatedMember calc = set.Slicer.CalculationsAbove[i];
                CalculatedMember newCalc = new CalculatedMember(calc.ParentLevel, calc.UniqueName, calc.Caption, slicer, calc.AggregationType);
                slicer.CalculationsAbove.Add(newCalc);
            }

            for (Int32 i = 0; i < set.Slicer.CalculationsBelow.Count; i++)
            {
                CalculatedMember calc = set.Slicer.CalculationsBelow[i];
                CalculatedMember newCalc = new CalculatedMember(calc.ParentLevel, calc.UniqueName, calc.Caption, slicer, calc.AggregationType);
                slicer.CalculationsBelow.Add(newCalc);
            }

            // Excluded members are deep-cloned so that editing exclusions on one copy leaves the
            // other unchanged.
            for (Int32 i = 0; i < set.Slicer.MembersToExclude.Count; i++)
            {
                slicer.MembersToExclude.Add(set.Slicer.MembersToExclude[i].DeepClone(true) as IMember);
            }

			slicer.Caption = set.Slicer.Caption;
			slicer.Description = set.Slicer.Description;
			slicer.UseDimensionalScope = set.Slicer.UseDimensionalScope;

			// The scope is applied after the UseDimensionalScope flag has been copied onto the new
			// slicer.
			slicer.ApplyDimensionalScope(set.Slicer.DimensionalScope);
			Set result = new Set(slicer, tag, caption, String.Empty);
			// The generated caption replaces the slicer caption copied above, so the set and its
			// slicer carry the same new title.
			result.Slicer.Caption = caption;
			result.Description = set.Description;
			result.IsCustomGroup = set.IsCustomGroup;
			result.LastModified = DateTime.Now.ToUniversalTime().Ticks;

			
			// The member slicer is cloned only when the source set has one.
			if (set.HasMembers)
			{
				result.SetMembers(set.Members.DeepClone(true) as MemberSlicer);
			}
			

			return result;
		}

		/// <summary>
		/// Intersect all the element of a and b.
		/// </summary>
		/// <param name="a">The first set.</param>
		/// <param name="b">The second set.</param>
		public static Set Intersect(this Set a, Set b)
		{
			// Both sets and their dimensionalities must be non-null. The dimensionalities are
			// compared with !=, so they must be the same dimension object.
			PrismNullArgumentException.VerifyNotNull(a, "a");
			PrismNullArgumentException.VerifyNotNull(b, "b");
			PrismNullArgumentException.VerifyNotNull(a.Dimensionality, "a.Dimensionality");
			PrismNullArgumentException.VerifyNotNull(b.Dimensionality, "b.Dimensionality");
			if (a.Dimensionality != b.Dimensionality)
			{
				throw new ArgumentException("Expecting sets with same dimensionality, got " + a.Dimensionality + " and " + b.Dimensionality);
			}

			Set intersection = null;
			// An empty operand makes the result empty, whatever the other set holds.
			if (a.Slicer is EmptySlicer || b.Slicer is EmptySlicer)
			{
				intersection = new EmptySet(a.Dimensionality);
			}
            else if (a.IsDimension && b.IsDimension)
            {
                // all members and all members = all members
                intersection = SetTools.CreateAllMembersSet(a.Dimensionality);
            }
            else if (a.IsDimension)
            {
                // All-members acts as the identity for intersection, so the result is a clone of
                // the other set.
                intersection = b.DeepClone() as Set;
            }
            else if (b.IsDimension)
            {
                intersection = a.DeepClone() as Set;
            }
            else
            {
                // When a is already a custom intersection, b is added to a's input parameter in
                // place and a itself is returned, so the caller's set changes. Any earlier entry
                // with b's UniqueID is removed first, so b appears only once, at the end.
                if (a.IsCustomIntersection)
                {
                    ParameterValue pvalue = a.Slicer.InputParameter.Value;

                    if (pvalue.ContainsUniqueId(b.Slicer.UniqueID))
                    {
                        pvalue.RemoveByUniqueIdWithWrappers(b.Slicer.UniqueID);
                    }

                    pvalue.AppendWrapper(b);
                    intersection = a;
                }
                else if (b.IsCustomIntersection)
                {
                    ParameterValue pvalue = b.Slicer.InputParameter.Value;

                    if (pvalue.ContainsUniqueId(a.Slicer.UniqueID))
                    {
                        pvalue.RemoveByUniqueIdWithWrappers(a.Slicer.UniqueID);
                    }

                    pvalue.AppendWrapper(a);
                    intersection = b;
                }
                else if (a.IsGroup && b.IsGroup)
                {
                    // Two groups intersect their member lists into a new set.
                    intersection = new Set(MSTools.Intersect(a.Members, b.Members));
                }
                else
                {
                    // Any other pair is wrapped in a new custom intersection set that holds both
                    // operands.
                    intersection = Set.CreateCustomIntersectionSet(new SetCollection(a, b));
                }
            }

			return intersection;
		}

		/// <summary>
		/// Union all the element of a and b.
		/// </summary>
		/// <param name="a">The first set.</param>
		/// <param name="b">The second set.</param>
		public static Set Union(this Set a, Set b)
		{
			PrismNullArgumentException.VerifyNotNull(a, "a");
			PrismNullArgumentException.VerifyNotNull(b, "b");
			PrismNullArgumentException.VerifyNotNull(a.Dimensionality, "a.Dimensionality");
			PrismNullArgumentException.VerifyNotNull(b.Dimensionality, "b.Dimensionality");
			if (a.Dimensionality != b.Dimensionality)
			{
				throw new ArgumentException("Expecting sets with same dimensionality, got " + a.Dimensionality + " and " + b.Dimensionality);
			}

			Set union = null;
			// Two empty sets give an empty set. If only one is empty, the result is a clone of the
			// other.
			if ((a.Slicer is EmptySlicer) && (b.Slicer is EmptySlicer))
			{
				return new EmptySet(a.Dimensionality);
			}
			if (a.Slicer is EmptySlicer)
			{
				return b.DeepClone();
			}
			if (b.Slicer is EmptySlicer)
			{
				return a.DeepClone();
			}

			// An all-members operand absorbs the other set, so the union covers every member of
			// the dimension.
			if(a.IsDimension || b.IsDimension)
			{
				return SetTools.CreateAllMembersSet(a.Dimensionality);
			}

			// Same in-place growth as in Intersect: b replaces any existing entry with its
			// UniqueID and is appended, and a is returned after being mutated.
			if (a.IsCustomUnion)
			{
                ParameterValue pvalue = a.Slicer.InputParameter.Value;

                if (pvalue.ContainsUniqueId(b.Slicer.UniqueID))
                {
                    pvalue.RemoveByUniqueIdWithWrappers(b.Slicer.UniqueID);
                }

                pvalue.AppendWrapper(b);
                union = a;
            }
            else if (b.IsCustomUnion)
            {
                ParameterValue pvalue = b.Slicer.InputParameter.Value;

                if (pvalue.ContainsUniqueId(a.Slicer.UniqueID))
                {
                    pvalue.RemoveByUniqueIdWithWrappers(a.Slicer.UniqueID);
                }

                pvalue.AppendWrapper(a);
                union = b;
            }
            else if (a.IsGroup && b.IsGroup)
            {
                // Two groups merge their member lists into a new set.
                union = new Set(MSTools.Union(a.Members, b.Members));
            }
            else
            {
                // Any other pair is wrapped in a new custom union set that holds both operands.
                union = Set.CreateCustomUnionSet(new SetCollection(a, b));
            }

			return union;
		}



        /// <summary>
        /// Append the members of set B to set A (only if both are Groups).
        /// </summary>
        /// <param name="a">The first set.</param>
        /// <param name="b">The second set.</param>
        public static Set Append(Set a, Set b)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            PrismNullArgumentException.VerifyNotNull(b, "b");
            PrismNullArgumentException.VerifyNotNull(a.Dimensionality, "a.Dimensionality");
            PrismNullArgumentException.VerifyNotNull(b.Dimensionality, "b.Dimensionality");
            if (a.Dimensionality != b.Dimensionality)
            {
                throw new ArgumentException("Expecting sets with same dimensionality, got " + a.Dimensionality + " and " + b.Dimensionality);
            }

            // Only groups have the member parameter read below. Any other kind of set is rejected.
            if (!a.IsGroup || !b.IsGroup)
            {
                throw new ArgumentException("Cannot Append A to B where one isn't a Group");
            }

            ParameterValue pvA = a.Members.Parameters["Members Of The Same Dimension"].Value;
            ParameterValue pvB = b.Members.Parameters["Members Of The Same Dimension"].Value;

            // Members of b missing from a, by UniqueID, are appended to a in place. For example, a
            // {X, Y} and b {Y, Z} leave a as {X, Y, Z}, while b is unchanged.
            for(Int32 i = 0; i < pvB.Count; i++)
            {
                if (!pvA.ContainsUniqueId(pvB[i].UniqueID))
                {
                    pvA.Append(pvB[i]);
                }
            }

            return a;
        }




		/// <summary>
		/// Exclude all the element of b from a.
		/// </summary>
		/// <param name="a">The first set.</param>
		/// <param name="b">The second set.</param>
		public static Set Exclude(this Set a, Set b)
		{
			PrismNullArgumentException.VerifyNotNull(a, "a");
			PrismNullArgumentException.VerifyNotNull(b, "b");
			PrismNullArgumentException.VerifyNotNull(a.Dimensionality, "a.Dimensionality");
			PrismNullArgumentException.VerifyNotNull(b.Dimensionality, "b.Dimensionality");
			if (a.Dimensionality != b.Dimensionality)
			{
				throw new ArgumentException("Expecting sets with same dimensionality, got " + a.Dimensionality + " and " + b.Dimensionality);
			}

			Set exception = null;

			// All members minus all members leaves nothing.
			if (a.IsDimension && b.IsDimension)
			{
				return new EmptySet(a.Dimensionality);
			}

			// Excluding an empty set removes nothing, so the result is a clone of a. An empty a is
			// not handled specially.
			if (b.Slicer is EmptySlicer)
			{
				return a.DeepClone();
			}

            

            // An existing custom exception set grows in place: b replaces any entry with its
            // UniqueID in the "Exception" parameter, and a is returned after being mutated.
            if (a.IsCustomException)
            {
                ParameterValue pvalue = a.Slicer.Parameters["Exception"].Value;

                if (pvalue.ContainsUniqueId(b.Slicer.UniqueID))
                {
                    pvalue.RemoveByUniqueIdWithWrappers(b.Slicer.UniqueID);
                }

                pvalue.AppendWrapper(b);
                exception = a;
            }
            else
            {
                // Otherwise a new exception set is built that keeps a as its base and excludes b.
                exception = Set.CreateCustomExceptionSet(a, new SetCollection(b));
            }

			return exception;
		}

		/// <summary>
		/// Join all set from the same dimension and keep only one.
		/// Can either Keep the last, the first, Intersect both or unify both.
		/// </summary>
		/// <param name="sets">The set collection.</param>
		/// <param name="jBehavior">The join behavior to perform.</param>
		public static SetCollection Join(this SetCollection sets, JoinBehavior jBehavior)
		{
			PrismNullArgumentException.VerifyNotNull(sets, "sets");
			SetCollection result = new SetCollection();
			// Buckets the sets by dimensionality, and each bucket yields at most one set in the
			// result.
			Dictionary<IDimension, List<Set>> map = sets.ToMapByDimensionality();

			foreach (var nvp in map)
			{
				// A dimension with a single set passes it through unchanged, whatever the join
				// behavior.
				if(nvp.Value.Count == 0)
				{
					continue;
				}
				else if (nvp.Value.Count == 1)
				{
					result.Add(nvp.Value[0]);
					continue;
				}

				// A behavior value not listed here adds nothing for that dimension.
				switch (jBehavior)
				{
					case JoinBehavior.Intersect:
						result.Add(Intersect(nvp.Value));
						break;
					case JoinBehavior.Union:
						result.Add(Union(nvp.Value));
						break;
					// IgnoreNew keeps the first set of the bucket. IgnoreExisting keeps the last
					// one.
					case JoinBehavior.IgnoreNew:
						result.Add(nvp.Value[0]);
						break;
					case JoinBehavior.IgnoreExisting:
						result.Add(nvp.Value[nvp.Value.Count - 1]);
						break;
				}
			}

			return result;
		}
		
		#endregion //
		#region SERIALISATION //

		/// <summary>
		/// Serializes the sets from different datasources.
		/// </summary>
		/// <param name="writer">The writer used to serialize</param>
		/// <param name="sets">The sets to serialize.</param>
        /// <param name="ssid">The SSID of the session.</param>
		public static void SerializeMultiDatasourceCollection(XmlTextWriter writer, SetCollection sets, String ssid)
		{
			PrismNullArgumentException.VerifyNotNull(writer, "writer");
			PrismNullArgumentException.VerifyNotNull(sets, "sets");
            PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");

			writer.WriteStartElement(XmlSetsRootNode);
            // A value of "1" tells the deserializer to turn off custom metadata sharing for every
            // block.
            writer.WriteAttributeString("NonSharedCustomMetadata", "1");
			Dictionary<DataSource, SetCollection> sc = sets.ToMapByDatasource();
			// The count is the number of data sources, not the number of sets. The reader uses it
			// to decide how many inner blocks to read.
			writer.WriteAttributeString("count", sc.Count.ToString());
			
			foreach(var nvp in sc)
			{
				writer.WriteStartElement(XmlSetInnerCollectionNode);
				// The data source Tag is written as DSDID, which the reader uses to look the data
				// source up again.
				writer.WriteAttributeString("DSDID", nvp.Key.Tag);
				writer.WriteAttributeString("DSName", nvp.Key.Name);

                // Each data source gets a new serialization context with sharing disabled, so its
                // custom metadata is written inside its own block.
                SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.GetNew(nvp.Key.Tag, true);
                context.IsSharingCustomMetadata = false;
				nvp.Value.ToAssignableCollection().Serialize(writer, context, SerializationType.Storage);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Deserializes the sets from different datasources.
		/// </summary>
		/// <param name="reader">The reader to be used to Deserialize. Tyep XmlSetsRootNode</param>
        /// <param name="ssid">The SSID of the session.</param>
		public static SetCollection DeserializeMultiDatasourceCollection(XmlTextReader reader, String ssid)
		{
			PrismNullArgumentException.VerifyNotNull(reader, "reader");
			PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
			// The reader must already be positioned on the root element.
			DeserializationException.VerifyNode(reader, SetTools.XmlSetsRootNode);

			SetCollection sets = new SetCollection();

            // Int32.Parse throws if the count attribute is missing or not a number.
            Int32 scount = Int32.Parse(reader.GetAttribute("count"));
            Boolean nonSharedCustomMetadata = reader.GetAttribute("NonSharedCustomMetadata") == "1";

			if (scount > 0)
			{
				InformationSourceManagerDocument d = InformationSourceManagerDocument.GetManager();

				for (Int32 i = 0; i < scount; i++)
				{
					// This Read moves onto the inner block element so its attributes can be read.
					// The second Read steps into the block's content for the collection reader.
					reader.Read();
					String DSDID = reader.GetAttribute("DSDID");
					String DSName = reader.GetAttribute("DSName");
					reader.Read();

					DataSourceDocument dsd = d.GetDataSource(DSDID);
                
					if(dsd == null)
					{
						// A DSDID with no matching data source stops the whole load with an
						// exception.
						throw DataSourceNotFoundException.Generate(DSDID);
					}

					AssignableCollectionReader ar = new AssignableCollectionReader(dsd.Parent.UalSession, DSName);
					SerializationContext context = d.SCMAP.GetNew(DSDID, true);
					// Sharing is turned on unless the root carries the non-shared flag that the
					// serializer writes.
					context.IsSharingCustomMetadata = !nonSharedCustomMetadata;
                
					// The collection read for this data source is added to the combined result, in
					// block order.
					sets.Add(ar.Read(reader, context) as AssignableCollection);
				
					// Steps past the end of the current inner block before reading the next one.
					reader.Read();
				}
			}

			// Steps past the root end element. When the count is zero, this is the only Read
			// performed after the attributes.
			reader.Read();
						
			return sets;
		}


		#endregion //
    }
}
