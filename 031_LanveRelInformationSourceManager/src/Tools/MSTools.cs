using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using ErrorReporting = Prism.Runtime.Base.Online.ErrorReporting;
using Exceptions = Prism.Runtime.Base.Exceptions.Exceptions;


namespace LanveRel.InformationSourceManager.Tools
{
    /// <summary>
    /// Gathers all the custom functionality of member slicers.
    /// </summary>
    public static class MSTools
    {
        #region GetDefaultCaption

        /// <summary>
        /// Gets the defult caption for a dimension.
        /// </summary>
        /// <param name="dim">The dimension whose caption to get.</param>
        /// <returns>The caption of the dimension.</returns>
        public static string GetDefaultCaption(IDimension dim)
        {
            // A null dimension gives the generic caption "Members" and no dimension name.
            return dim == null ? "Members" : "Members from " + dim.Caption;
        }

        /// <summary>
        /// Used when setting the caption of a member slicer.
        /// </summary>
        /// <param name="mslicer">The member slicer with the values of the members.</param>
        /// <returns>The caption of the member slicer based on the members that it includes.</returns>
        public static string GetDefaultCaption(MemberSlicer mslicer)
        {
            // A null slicer gets the fixed caption "Empty" instead of going through set caption
            // generation.
            if (mslicer == null)
            {
                return "Empty";
            }
            return Set.GenerateCaption(mslicer);
        }

        #endregion

        #region Create

        /// <summary>
        /// Creates a MemberSlicer from a list of IMembers.
        /// </summary>
        /// <param name="members">An enumerable containing IMembers to be included in the MemberSlicer.</param>
        /// <returns>A MemberSlicer including all given members.</returns>
        public static MemberSlicer Create(IEnumerable<IMember> members)
        {
            // A null sequence gives an empty slicer with no caption set. An empty sequence still
            // builds a slicer and sets its caption.
            if (members == null)
            {
                return new MemberSlicer();
            }

            var mslicer = new MemberSlicer();
            var inner = mslicer.Parameters["Members Of The Same Dimension"].Value;
            foreach (var member in members)
            {
                // Members are matched by UniqueID, so a repeated member keeps its first position
                // and later copies are skipped. For example, members A, B, A give A, B.
                if (inner.ContainsUniqueId(member.UniqueID) == false)
                {
                    inner.Append(member);
                }
            }

            // The caption is set after all members are in, so it describes the final member list.
            mslicer.Caption = GetDefaultCaption(mslicer);

            return mslicer;
        }


        /// <summary>
        /// Creates a MemberSlicer from an array of IMembers.
        /// </summary>
        /// <param name="members">An array containing IMembers to be included in the MemberSlicer.</param>
        /// <returns>A MemberSlicer including all given members.</returns>
        public static MemberSlicer Create(IMember[] members)
        {
            // Unlike the enumerable overload, an empty array returns an empty slicer without
            // setting a caption.
            if (members == null || members.Length == 0)
            {
                return new MemberSlicer();
            }

            var mslicer = new MemberSlicer();
            var inner = mslicer.Parameters["Members Of The Same Dimension"].Value;
            // This overload does no UniqueID check, so repeated members in the array are all
            // appended in the order given.
            for (int i = 0; i < members.Length; i++)
            {
                inner.Append(members[i]);
            }

            mslicer.Caption = GetDefaultCaption(mslicer);

            return mslicer;
        }

        #endregion

        #region Exclude

        /// <summary>
        /// Excludes all the members of one member slicer from another member slicer.
        /// </summary>
        /// <param name="sourceRef">The member slicer from which to exclude the members.</param>
        /// <param name="excludeRef">The member slicer with the excluded members.</param>
        public static void Exclude(MemberSlicer sourceRef, MemberSlicer excludeRef)
        {
            // When the assert fails, the method returns without changing anything and no exception
            // reaches the caller.
            if (!ErrorReporting.Assert(sourceRef != null, "MSTools", "Exclude", "null sourceRef"))
            {
                return;
            }
            if (!ErrorReporting.Assert(excludeRef != null, "MSTools", "Exclude", "null excludeRef"))
            {
                return;
            }

            var val = sourceRef.Parameters["Members Of The Same Dimension"].Value;
            var excl = excludeRef.Parameters["Members Of The Same Dimension"].Value;
            // Only members of sourceRef are removed; excludeRef is read but never changed. Members
            // are matched by UniqueID, not by reference.
            for (int i = 0; i < excl.Count; i++)
            {
                if (val.ContainsUniqueId(excl[i].UniqueID))
                {
                    val.RemoveByUniqueId(excl[i].UniqueID);
                }
            }
        }

        #endregion

        #region Insert

        /// <summary>
        /// Inserts a new member in a member slicer on the given index.
        /// </summary>
        /// <param name="mslicer">The target member slicer.</param>
        /// <param name="index">The index into inserted.</param>
        /// <param name="member">The member to insert.</param>
        public static void Insert(MemberSlicer mslicer, Int32 index, IMember member)
        {
            PrismNullArgumentException.VerifyNotNull(mslicer, "mslicer");
            PrismNullArgumentException.VerifyNotNull(member, "member");

            var param = mslicer.Parameters["Members Of The Same Dimension"].Value;

            // Index may equal Count, which appends at the end. For example, with 3 members, valid
            // indexes are 0 to 3.
            if (index < 0 || index > param.Count)
            {
                throw Exceptions.IndexOutOfRange("index", index, param.Count);
            }

            // A slicer holds each UniqueID at most once, so a duplicate is rejected instead of
            // being inserted a second time.
            if (param.ContainsUniqueId(member.UniqueID))
            {
                throw Exceptions.KeyAlreadyExists(member.UniqueID);
            }

            param.Insert(index, member);
        }

        /// <summary>
        /// Inserts a new member in a member slicer afther the reference memeber.
        /// </summary>
        /// <param name="mslicer">The target member slicer.</param>
        /// <param name="reference">The refference member.</param>
        /// <param name="member">The new member.</param>
        public static void Insert(MemberSlicer mslicer, IMember reference, IMember member)
        {
            PrismNullArgumentException.VerifyNotNull(mslicer, "mslicer");
            PrismNullArgumentException.VerifyNotNull(reference, "reference");
            PrismNullArgumentException.VerifyNotNull(member, "member");

            var param = mslicer.Parameters["Members Of The Same Dimension"].Value;

            // The new member goes right after the reference. For example, if the reference is at
            // position 2, the new member is inserted at 3.
            var index = param.IndexOf(reference) + 1;

            if (index < 1 || index > param.Count)
            {
                throw Exceptions.IndexOutOfRange("index", index, param.Count);
            }

            // The duplicate check runs after the index check, so a bad position is reported before
            // a duplicate key.
            if (param.ContainsUniqueId(member.UniqueID))
            {
                throw Exceptions.KeyAlreadyExists(member.UniqueID);
            }

            param.Insert(index, member);
        }

        #endregion

        #region Intersect

        /// <summary>
        /// Intersects two member slicers from the same dimensionalities.
        /// </summary>
        /// <param name="a">A member slicer.</param>
        /// <param name="b">Another member slicer.</param>
        /// <returns>A new member slicer containing only members that are in both sets.</returns>
        public static ISlicer Intersect(MemberSlicer a, MemberSlicer b)
        {
            // A null operand is reported and gives a null result instead of an exception. A
            // dimensionality mismatch, however, does throw.
            if (!ErrorReporting.Assert(a != null, "MSTools", "Intersect", "null a"))
            {
                return null;
            }

            if (!ErrorReporting.Assert(b != null, "MSTools", "Intersect", "null b"))
            {
                return null;
            }

            if (a.Dimensionality != b.Dimensionality)
            {
                throw new InvalidOperationException("Cannot intersect memberSlicers from different dimensionalities");
            }

            // The result uses a's dimensionality and only the last level returned by
            // a.GetLevels().
            ISlicer result = new MemberSlicer(
                a.Dimensionality,
                new[] { (a.GetLevels())[a.GetLevels().Count - 1] });

            ParameterValue valueA = a.Parameters["Members Of The Same Dimension"].Value;
            ParameterValue valueB = b.Parameters["Members Of The Same Dimension"].Value;
            ParameterValue valueR = ((IParameterized)result).Parameters["Members Of The Same Dimension"].Value;
            // Result members follow the order of a. Membership in b is decided by UniqueID.
            for (int i = 0; i < valueA.Count; i++)
            {
                if (valueB.ContainsUniqueId(valueA[i].UniqueID))
                {
                    valueR.Append(valueA[i]);
                }
            }

            // An empty intersection gives an EmptySlicer for a's dimensionality instead of an
            // empty MemberSlicer. This means callers must handle ISlicer, not only MemberSlicer.
            if (valueR.Count > 0)
            {
                result.Caption = GetDefaultCaption((MemberSlicer)result);
            }
            else
            {
                result = new EmptySlicer(a.Dimensionality);
            }

            return result;
        }

        /// <summary>
        /// Intersects a series of member slicers from the same dimensionalities.
        /// </summary>
        /// <param name="slicers">An enumerable with member slicers.</param>
        /// <returns>A new member slicer containing only members that are in all the sets.</returns>
        public static ISlicer Intersect(IEnumerable<MemberSlicer> slicers)
        {
            PrismNullArgumentException.VerifyNotNull(slicers, "slicers");
            // The sequence may be enumerated several times below, so it should give the same items
            // each time it is read.
            if (slicers.Count() == 0)
            {
                return new MemberSlicer();
            }

            // With a single slicer, that same instance is returned, not a copy. Changing the
            // result therefore changes the input.
            if (slicers.Count() == 1)
            {
                return slicers.First();
            }

            MemberSlicer first = slicers.First();
            // Dimensionality and level come from the first slicer. The other slicers are not
            // checked for a matching dimensionality.
            ISlicer result = new MemberSlicer(
                first.Dimensionality,
                new[] { (first.GetLevels())[first.GetLevels().Count - 1] });

            var valueFirst = first.Parameters["Members Of The Same Dimension"].Value;
            var valueResult = ((IParameterized)result).Parameters["Members Of The Same Dimension"].Value;
            var compareToParameterValues = from curr in slicers.Skip(1)
                                           select curr.Parameters["Members Of The Same Dimension"].Value;
            // A member of the first slicer is kept only if every other slicer contains its
            // UniqueID. The result keeps the order of the first slicer.
            foreach (var currAss in from curr in valueFirst
                                    where compareToParameterValues.All(v => v.ContainsUniqueId(curr.UniqueID))
                                    select curr)
            {
                valueResult.Append(currAss);
            }

            // As in the two-slicer overload, no common members gives an EmptySlicer for the first
            // slicer's dimensionality.
            if (valueResult.Count > 0)
            {
                result.Caption = GetDefaultCaption((MemberSlicer)result);
            }
            else
            {
                result = new EmptySlicer(first.Dimensionality);
            }

            return result;
        }

        #endregion

        #region Union

        /// <summary>
        /// Creates the union of multiple sets.
        /// </summary>
        /// <param name="slicers">An enumerable containing the sets.</param>
        /// <returns>A new member slicer containing all unique members of the original sets.</returns>
        public static ISlicer Union(IEnumerable<MemberSlicer> slicers)
        {
            PrismNullArgumentException.VerifyNotNull(slicers, "slicers");
            if (slicers.Count() == 0)
            {
                return new MemberSlicer();
            }

            // With a single slicer, the same instance is returned, not a new slicer.
            if (slicers.Count() == 1)
            {
                return slicers.First();
            }

            MemberSlicer first = slicers.First();
            ISlicer result = new MemberSlicer(
                first.Dimensionality,
                new[] { (first.GetLevels())[first.GetLevels().Count - 1] });

            var resultValue = ((IParameterized)result).Parameters["Members Of The Same Dimension"].Value;
            // The first slicer's members are copied as they are, before any de-duplication. Only
            // members from later slicers are filtered by UniqueID.
            resultValue.Append(first.Parameters["Members Of The Same Dimension"].Value);
            foreach (MemberSlicer curr in slicers.Skip(1))
            {
                ParameterValue currValue = curr.Parameters["Members Of The Same Dimension"].Value;
                // The check runs against the growing result, so a member that repeats across later
                // slicers is added only once. For example, {A}, {B}, {B, C} gives A, B, C.
                foreach (var currAss in from curr1 in currValue
                                        where !resultValue.ContainsUniqueId(curr1.UniqueID)
                                        select curr1)
                {
                    resultValue.Append(currAss);
                }
            }

            // An empty union stays an empty MemberSlicer with no caption, unlike Intersect, which
            // returns an EmptySlicer.
            if (resultValue.Count > 0)
            {
                result.Caption = GetDefaultCaption((MemberSlicer)result);
            }

            return result;
        }

        /// <summary>
        /// Creates the union of two sets.
        /// </summary>
        /// <param name="a">A member slicer.</param>
        /// <param name="b">Another member slicer.</param>
        /// <returns>A new member slicer containing all unique members of the two sets.</returns>
        public static ISlicer Union(MemberSlicer a, MemberSlicer b)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            PrismNullArgumentException.VerifyNotNull(b, "b");

            // Both slicers must share a dimensionality. The result takes a's dimensionality and
            // the last level of a.
            if (a.Dimensionality != b.Dimensionality)
            {
                throw new InvalidOperationException("Cannot intersect memberSlicers from different dimensionalities");
            }

            var result = new MemberSlicer(
                a.Dimensionality,
                new[] { (a.GetLevels())[a.GetLevels().Count - 1] });
            var valA = a.Parameters["Members Of The Same Dimension"].Value;
            var valR = result.Parameters["Members Of The Same Dimension"].Value;
            var valB = b.Parameters["Members Of The Same Dimension"].Value;
            // Members of a come first in their own order, followed by the members of b that are
            // not already present.
            valR.Append(valA);
            for (int i = 0; i < valB.Count; i++)
            {
                if (valR.ContainsUniqueId(valB[i].UniqueID) == false)
                {
                    valR.Append(valB[i]);
                }
            }

            if (valR.Count > 0)
            {
                result.Caption = GetDefaultCaption(result);
            }

            return result;
        }
        #endregion

        #region Append

        /// <summary>
        /// Appends all the members from one memeber slicer to another, without appending any double members.
        /// </summary>
        /// <param name="sourceRef">The memeber slicer to which to append.</param>
        /// <param name="appendRef">The memeber slicer to be appended.</param>
        public static void Append(MemberSlicer sourceRef, MemberSlicer appendRef)
        {
            // A null argument is only reported through ErrorReporting and leaves the target
            // unchanged.
            if (!ErrorReporting.Assert(sourceRef != null, "MSTools", "Append", "null sourceRef"))
            {
                return;
            }

            if (!ErrorReporting.Assert(appendRef != null, "MSTools", "Append", "null appendRef"))
            {
                return;
            }

            var val = sourceRef.Parameters["Members Of The Same Dimension"].Value;
            var app = appendRef.Parameters["Members Of The Same Dimension"].Value;
            // The check runs against the growing target, so members repeated inside appendRef are
            // also added only once.
            for (int i = 0; i < app.Count; i++)
            {
                if (!val.ContainsUniqueId(app[i].UniqueID))
                {
                    val.Append(app[i]);
                }
            }
        }

        #endregion
    }
}
