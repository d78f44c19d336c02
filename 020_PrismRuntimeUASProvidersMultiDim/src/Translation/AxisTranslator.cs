/*
 * Builds the MDX element tree for one query axis from its query sections, and the set expressions
 * for standalone slicers. Translate groups the sections by dimension and lists every combination
 * of one section per dimension. It hands each combination to TranslateQuerySectionCombination,
 * which translates each section through TranslateQuerySection and joins the sections with
 * GenerateSet, CrossJoin or one shared NonEmptyCrossJoin. TranslateQuerySection and the static
 * TranslateSlicer walk each slicer branch from its last slicer back to its first, caching each
 * translation and wiring it into the input parameters of the slicer before it. Several
 * combinations are joined by Unions, each led by a tuple of dummy calculated members, and helpers
 * register named sets and calculated members in the shared TranslationInfo, which Translate stores
 * before any instance helper runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Prism.Runtime.Common.Sorting;
using Prism.Libraries.QuestionComposition.Tools.Collections;

using Prism.Runtime.UAS.AbstractLanguage;

using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation.Graphs;

using Data = Prism.Libraries.QuestionComposition.Data;
using Tuple = Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Tuple;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
    /// <summary>
    /// Provides methods for translating various non-slicer components of Analytic Questions (i.e. calculations, the axis expressions, etc) into MDX.
    /// </summary>
    internal sealed class AxisTranslator
    {
        /// <summary>
        /// Stored by Translate at the start of each non-empty call and read by instance helpers
        /// such as TranslateQuerySection, Aggregate, AddDrillElements and AddExceptElement instead
        /// of being passed to them, so those helpers may only run after Translate has set it.
        /// </summary>
        TranslationInfo translationInfo;
        /// <summary>
        /// Read only by Translate, and only when there is exactly one section combination: when
        /// true, that lone combination is also led by the dummy-member tuple. With several
        /// combinations every combination gets the tuple whatever this flag holds.
        /// </summary>
        bool withDummyMember;
        #region Constructor

        /// <summary>
        /// Initialize the translator.
        /// </summary>
        public AxisTranslator()
        {
        }

        #endregion

        #region Perform the translation
        /// <summary>
        /// Builds one Tuple element with one translated member per dimension position of the input
        /// tuple, in the same order; each position is cast to a member expression and translated
        /// against its own parent dimension, so a tuple over Product and Time yields
        /// (productMember, timeMember).
        /// </summary>
        private static IElement TranslateTuple(Data.ITuple tuple, TranslationScope scope, TranslationInfo translationInfo)
        {
            Tuple result = (Tuple)MDXElementFactory.CreateElement("Tuple");

            for (int i = 0; i < tuple.DimensionCount; i++)
            {
                // The explicit cast throws InvalidCastException if a tuple position is not a
                // member expression; the scope is passed through unchanged and no slicer context
                // is given.
                result.Elements.Add(MemberExpressionTranslator.Translate((Data.Calculations.IMemberExpression)tuple[i], ((Data.Calculations.IMemberExpression)tuple[i]).ParentDimension, scope, null, translationInfo));
            }
            return result;
        }


        /// <summary>
        /// Puts a fixed list of leading tuples in front of an axis set: with tuples t0 and t1 the
        /// result is Crossjoin({t0, t1}, axisSet), so the axis set is repeated once per leading
        /// tuple and the leading members come first in every combined tuple.
        /// </summary>
        private static IElement AddTuplesBeforeAxisSetElement(IElement axisSetElement, Data.ITupleEnumerator tuples, TranslationScope scope, TranslationInfo translationInfo)
        {
            Set tuplesSet = (Set) MDXElementFactory.CreateElement("Set");
            int c;
            for (c = 0; c < tuples.Count; c++)
            {
                // Each leading tuple is translated on its own through TranslateTuple, and the set
                // keeps the order of the tuple enumerator.
                tuplesSet.Elements.Add(TranslateTuple(tuples[c], scope, translationInfo));
            }            
            IElement newAxisSetElement = MDXElementFactory.CreateElement("Crossjoin");
            // The tuple set is the first operand so the leading tuples form the outer,
            // slower-varying part of the crossjoin.
            newAxisSetElement.Parameters[0].Value = tuplesSet;
            newAxisSetElement.Parameters[1].Value = axisSetElement;
            return newAxisSetElement;
        }
        /// <summary>
        /// Translates a slicer object into MDX.
        /// </summary>
        /// <param name="slicer">The <see cref="ISlicer"/> to translate.</param>
        /// <param name="scope">The scope in which the translation is taking place.</param>
        /// <param name="translationInfo">A <see cref="TranslationInfo"/> object containing information about the translation.</param>
        /// <returns>An <see cref="IElement"/> object that can be translated into MDX.</returns>
        public static IElement TranslateSlicer(Data.Slicers.ISlicer slicer,  TranslationScope scope, Data.Axis axis, TranslationInfo translationInfo)
        {
            // The cache maps each slicer object to its SlicerTranslationResult for this call only,
            // so a slicer shared by several branches is translated once and later branches reuse
            // and relink the same result object.
            Hashtable translationCache = new Hashtable();
            // Stays null unless a SubTree link sets it; when still null at the end, the method
            // returns the translation of the last slicer visited, which is index 0 of the last
            // branch.
            IElement result = null;
            DimensionDictionary dims = new DimensionDictionary();
            dims.Add(slicer.Dimensionality);
            // GetBranches splits the slicer chain into branches; each branch is walked from its
            // end down to index 0, so the slicer at Count - 1 is translated first and every slicer
            // at i can be linked to the already translated slicer at i + 1.
            TranslationBranchCollection branches = TranslationBranchBuilder.GetBranches(slicer); 
            SlicerTranslationResult transResult = null;
            for (int j = 0; j < branches.Count; j++)
            {
                for (int i = branches[j].Slicers.Count - 1; i >= 0; i--)
                {
                    // A slicer already translated in an earlier branch comes from the cache, and
                    // the linking step below still runs for it, so its reserved parameters are
                    // re-pointed at the next slicer of the current branch.
                    if (translationCache.ContainsKey(branches[j].Slicers[i]))
                    {
                        transResult = translationCache[branches[j].Slicers[i]] as SlicerTranslationResult;
                    }
                    else
                    {
                        // A fresh translation goes through SlicerTranslator; it may then be
                        // scoped, and it is always cached and recorded before the linking step
                        // reads it.
                        transResult = SlicerTranslator.Translate(branches[j].Slicers[i], scope, axis, translationInfo);

                        // Scoping applies when TranslationInfo holds a ScopeInfo entry keyed by
                        // the unique name of the dimension of the slicer passed in, not of the
                        // branch slicer being translated, so every fresh translation in this call
                        // is scoped against the same entry.
                        if (translationInfo.ScopeInfo != null && translationInfo.ScopeInfo.ContainsKey(slicer.Dimensionality.UniqueName))
                        {
                            ScopeInfo sInfo = translationInfo.ScopeInfo[slicer.Dimensionality.UniqueName];
                            Data.LevelReadOnlyCollection scopingDimLevels = sInfo.Slicer.GetLevels();
                            Data.LevelReadOnlyCollection slicerLevels = slicer.GetLevels();

                            // The level sets match when the counts agree and each scoping level's
                            // unique name is found among the slicer's levels: scope levels {Year,
                            // Quarter} match slicer levels {Quarter, Year}, while {Year} against
                            // {Year, Month} fails on the count.
                            bool sameLevels = scopingDimLevels.Count == slicerLevels.Count;
                            for (int c = 0; c < scopingDimLevels.Count && sameLevels == true; c++)
                            {
                                if (!slicerLevels.Contains(scopingDimLevels[c].UniqueName))
                                {
                                    sameLevels = false;
                                }
                            }
                            // With matching levels the scope set and this translation are simply
                            // intersected, scope set first.
                            if (sameLevels)
                            {
                                IElement intersect = MDXElementFactory.CreateElement("Intersect");
                                intersect.Parameters[0].Value = sInfo.TranslationElement;
                                intersect.Parameters[1].Value = transResult.TranslationElement;
                                transResult.TranslationElement = intersect;
                            }
                            else
                            {
                                // With different levels a GenerateSet visits each member of the
                                // scope set and collects its descendants and its ascendants, so
                                // the later intersection keeps the slicer members that lie on the
                                // same hierarchy line as some scope member.
                                IElement generateSet = MDXElementFactory.CreateElement("GenerateSet");
                                generateSet.Parameters[0].Value = sInfo.TranslationElement;
                                IElement member = TranslationHelper.CreateMember(sInfo.Dimension.Name + ".CurrentMember");
                                IElement descendants = MDXElementFactory.CreateElement("Descendants");
                                IElement ascendants = MDXElementFactory.CreateElement("Ascendants");
                                descendants.Parameters[0].Value = member;
                                ascendants.Parameters[0].Value = member;

                                IElement union = MDXElementFactory.CreateElement("Union");
                                union.Parameters[0].Value = descendants;
                                union.Parameters[1].Value = ascendants;
                                generateSet.Parameters[1].Value = union;
                                // The generated set is stored as a named set under a fresh
                                // bracketed GUID, so each scoping gets its own name, and the
                                // intersection refers to it by that name instead of embedding the
                                // GenerateSet.
                                string namedSetUniqueName = "[" + Guid.NewGuid().ToString() + "]";
                                CreateNamedSet(namedSetUniqueName, generateSet, translationInfo);

                                IElement newExpression = MDXElementFactory.CreateElement("Intersect");

                                IElement namedSetIdentifier = MDXElementFactory.CreateElement("NamedSetIdentifier");
                                // This reference carries the same name tag as the one
                                // CreateNamedSet returns, so either refers to the registered set.
                                namedSetIdentifier.Tags[0].Value = namedSetUniqueName;

                                newExpression.Parameters[0].Value = transResult.TranslationElement;
                                newExpression.Parameters[1].Value = namedSetIdentifier;

                                transResult.TranslationElement = newExpression;
                            }

                        }
                        // Caching happens after scoping, so a later branch that hits the cache
                        // receives the element that already carries the Intersect wrapper.
                        translationCache.Add(branches[j].Slicers[i], transResult);
                        Data.Slicers.ISlicer sKey = branches[j].Slicers[i];
                        // SlicerTranslations keeps the first translation recorded for a UniqueID;
                        // a later slicer with the same UniqueID, in this call, in
                        // TranslateQuerySection or in a later call sharing this TranslationInfo,
                        // does not replace it.
                        if (!translationInfo.SlicerTranslations.ContainsKey(sKey.UniqueID))
                        {
                            translationInfo.SlicerTranslations.Add(sKey.UniqueID, new SlicerTranslationInfo(sKey, transResult.TranslationElement));
                        }
                    }

                    // Linking: each slicer except the last of its branch consumes the result of
                    // the slicer after it, through the parameters its own translation reserved for
                    // that slicer, found in SlicerInputInfo under the next slicer's UniqueID.
                    if (i < branches[j].Slicers.Count - 1)
                    {
                        // When both slicers cover the same level set the next slicer's element is
                        // plugged into the reserved parameters unchanged.
                        if (SameLevels(branches[j].Slicers[i].GetLevels(), branches[j].Slicers[i + 1].GetLevels()))
                        {
                            SlicerTranslationResult slicerTransResult = translationCache[branches[j].Slicers[i + 1]] as SlicerTranslationResult;
                            SlicerTranslationInput slicerTransInput = transResult.SlicerInputInfo[branches[j].Slicers[i + 1].UniqueID];

                            // The owner is read before the reserved parameters are assigned, so
                            // the check below sees where the next element sat beforehand; when
                            // that was a union named UnionForGenerate inside a GenerateSet, the
                            // union's second argument is replaced with this slicer's translation.
                            IElement transElementOwner = slicerTransResult.TranslationElement.Owner;
                            for (int k = 0; k < slicerTransInput.TargetParameters.Count; k++)
                            {
                                slicerTransInput.TargetParameters[k].Value = slicerTransResult.TranslationElement;
                            }
                            if (transElementOwner != null && transElementOwner.Name == "UnionForGenerate" && transElementOwner.Owner != null  && transElementOwner.Owner.Name == "GenerateSet")
                            {
                                transElementOwner.Parameters[1].Value = transResult.TranslationElement;
                            }
                        }
                        else
                        {
                            // Stays true only for slicer kinds other than DescendantsSlicer and
                            // SubTreeSlicer, which then take the DescendantsSet wrapping at the
                            // end of this block.
                            bool skipTweak = true;
                            // A descendants slicer links like the same-level case, except that the
                            // owner check accepts any element sitting under a GenerateSet, not
                            // only one named UnionForGenerate.
                            if (branches[j].Slicers[i] is Data.Slicers.Selection.DescendantsSlicer)
                            {
                                SlicerTranslationResult slicerTransResult = translationCache[branches[j].Slicers[i + 1]] as SlicerTranslationResult;
                                SlicerTranslationInput slicerTransInput = transResult.SlicerInputInfo[branches[j].Slicers[i + 1].UniqueID];

                                IElement transElementOwner = slicerTransResult.TranslationElement.Owner;
                                for (int k = 0; k < slicerTransInput.TargetParameters.Count; k++)
                                {
                                    slicerTransInput.TargetParameters[k].Value = slicerTransResult.TranslationElement;
                                }
                                if (transElementOwner != null && transElementOwner.Owner != null && transElementOwner.Owner.Name == "GenerateSet")
                                {
                                    transElementOwner.Parameters[1].Value = transResult.TranslationElement;
                                }
                                skipTweak = false;
                            }
                            else if (branches[j].Slicers[i] is Data.Slicers.Selection.SubTreeSlicer)
                            {
                                // Records whether the All-member shortcut replaced the normal
                                // subtree linking.
                                bool madeTheTrick = false;
                                if(branches[j].Slicers[i + 1] is Data.Slicers.MemberSlicer)
                                {

                                    // Parameter 0 of the next member slicer holds its chosen
                                    // members as a collection; the shortcut needs exactly one
                                    // entry and it must be an AllMember.
                                    Data.Parameterization.AssignableCollection ac = (branches[j].Slicers[i + 1] as Data.Parameterization.IParameterized).Parameters[0].Value.AsCollection;
                                    // A subtree over the All member alone becomes the dimension's
                                    // member metadata, with the All member included when Include
                                    // Ancestor is set. Dimensions listed in
                                    // CubeDimensionsWithAllLevel fall through to normal
                                    // linking.
                                    if (ac.Count == 1 && ac[0] is Data.AllMember)
                                    {
                                        Data.AllMember all = ac[0] as Data.AllMember;
                                        // The dimension name serves both as the member expression
                                        // given to MembersMetadata and as the lookup key in
                                        // CubeDimensionsWithAllLevel.
                                        string cubeDimensionWithAllLevel = all.ParentDimension.Name;
                                        if(!translationInfo.CubeDimensionsWithAllLevel.ContainsKey(cubeDimensionWithAllLevel))
                                        {
                                            IElement allMembersMetadata = MDXElementFactory.CreateElement("MembersMetadata");
                                            allMembersMetadata.Parameters[0].Value = TranslationHelper.CreateMember(cubeDimensionWithAllLevel);
                                            // Include Ancestor is read through an explicit cast to
                                            // StaticBoolean, which throws InvalidCastException
                                            // when the parameter holds another type.
                                            if((bool)(Data.StaticBoolean)(branches[j].Slicers[i] as Data.Parameterization.IParameterized).Parameters["Include Ancestor"].Value.AsIAssignable)
                                            {
                                               // With the ancestor included the All member comes
                                               // first and the metadata set second: Union({All},
                                               // MembersMetadata(dimension)).
                                               result = MDXElementFactory.CreateElement("Union");
                                               result.Parameters[0].Value = TranslationHelper.CreateSetFromMember(MemberExpressionTranslator.Translate(all, all.ParentDimension, scope, null, translationInfo));
                                               result.Parameters[1].Value = allMembersMetadata;
                                            }
                                            else
                                            {
                                                result = allMembersMetadata;
                                            }
                                            // Once set, this result is what the method returns,
                                            // unless a later branch sets result again.
                                            madeTheTrick = true;
                                        }
                                    }
                                }

                                // Normal subtree linking plugs the next slicer's element into this
                                // slicer's reserved parameters, with no owner rewrite, and makes
                                // this subtree translation the method's result.
                                if (!madeTheTrick)
                                {
                                    SlicerTranslationResult slicerTransResult = translationCache[branches[j].Slicers[i + 1]] as SlicerTranslationResult;
                                    SlicerTranslationInput slicerTransInput = transResult.SlicerInputInfo[branches[j].Slicers[i + 1].UniqueID];
                                    for (int k = 0; k < slicerTransInput.TargetParameters.Count; k++)
                                    {
                                        slicerTransInput.TargetParameters[k].Value = slicerTransResult.TranslationElement;
                                    }
                                    result = transResult.TranslationElement;
                                }
                                skipTweak = false;
                            }

                            // Default linking for other slicer kinds: the next slicer's result is
                            // expanded to this slicer's first level with
                            // DescendantsSet(nextElement, level), so a slicer on Month fed by a
                            // Year selection receives the descendants of the chosen years at the
                            // Month level.
                            if (skipTweak)
                            {
                                SlicerTranslationResult slicerTransResult = translationCache[branches[j].Slicers[i + 1]] as SlicerTranslationResult;
                                // Only level [0] is used, even when the slicer spans several
                                // levels.
                                Data.ILevel currentLevel = branches[j].Slicers[i].GetLevels()[0];
                                // The level is translated in Axis scope against its own parent
                                // dimension, whatever scope the caller passed.
                                IElement currentScopeLevel = NonSlicerTranslator.Translate(currentLevel, ((Data.Calculations.ILevelExpression)currentLevel).ParentDimension, TranslationScope.Axis, null, translationInfo);
                                IElement srcSet = MDXElementFactory.CreateElement("DescendantsSet");
                                srcSet.Parameters[0].Value = slicerTransResult.TranslationElement;
                                srcSet.Parameters[1].Value = currentScopeLevel;

                                SlicerTranslationInput slicerTransInput = transResult.SlicerInputInfo[branches[j].Slicers[i + 1].UniqueID];
                                IElement transElementOwner = slicerTransResult.TranslationElement.Owner;
                                for (int k = 0; k < slicerTransInput.TargetParameters.Count; k++)
                                {
                                    // Every reserved parameter receives the same expanded set
                                    // element rather than the next slicer's bare element.
                                    slicerTransInput.TargetParameters[k].Value = srcSet;
                                }
                                // When the next element sat under a GenerateSet, the second
                                // argument of its former owner now points at this slicer's
                                // translation.
                                if (transElementOwner != null && transElementOwner.Owner != null && transElementOwner.Owner.Name == "GenerateSet")
                                {
                                    transElementOwner.Parameters[1].Value = transResult.TranslationElement;
                                }
                            }
                        }
                    }
                }
            }
            // Fallback when no subtree link set a result: the translation of the last slicer
            // visited, index 0 of the final branch, with any scoping wrapper it received.
            if (result == null)
            {
                result = transResult.TranslationElement;
            }

            return result;
        }

        // returns a reference to the named set 
        /// <summary>
        /// Creates an MDX NamedSet
        /// </summary>
        public static IElement CreateNamedSet(string name, IElement value, TranslationInfo translationInfo)
        {
            // Always returns a new NamedSetIdentifier carrying the name, even when the definition
            // already exists; the NamedSet definition is added to MdxNamedSets only for a name not
            // yet there, so a second call with the same name but another value keeps the first
            // value. Names are used as given, so callers pass them already in brackets.
            IElement reference = MDXElementFactory.CreateElement("NamedSetIdentifier");
            reference.Tags[0].Value = name;

            if (!translationInfo.MdxNamedSets.Contains(name))
            {
                IElement namedSet = MDXElementFactory.CreateElement("NamedSet");
                // The definition carries the name both as its unique name, which the Contains
                // check looks up, and as its tag.
                namedSet.UniqueName = name;
                namedSet.Tags[0].Value = name;
                namedSet.Parameters[0].Value = value;
                translationInfo.MdxNamedSets.Add(namedSet);
            }
            return reference;
        }

        /// <summary>
        /// Wraps a set in an orderstring element of (set, sort key, direction). The key is the
        /// value at the sorting tuple when one is given, otherwise the Caption of the dimension's
        /// current member, wrapped in Val when the dimension is OLAPSortAsNumeric. SortingType.None
        /// with a null or empty tuple returns the set unchanged; None with a tuple still builds the
        /// order element but leaves its direction parameter unset.
        /// </summary>
        public static IElement AddSorting(IElement setExpression, Data.IDimension dimension, SortingType sortType, IList<Data.IMember> sortingTuple, bool breakHierarchy, TranslationInfo tInfo)
        {
            if (sortType == SortingType.None)
            {
                if (sortingTuple == null || sortingTuple.Count == 0)
                    return setExpression;
            }

            IElement orderParameter;
            if (sortingTuple != null && sortingTuple.Count > 0)
            {
                // The tuple is split into a MeasuredValue: a measure-dimension member is assigned
                // to parameter 0 and every other member is appended to parameter 1, so for (Sales,
                // Product.Bikes) Sales goes to parameter 0 and Bikes is appended to parameter 1.
                Data.MeasuredValue mv = new Data.MeasuredValue();
                for (int i = 0; i < sortingTuple.Count; i++)
                {
                    Data.IMember m = sortingTuple[i];
                    if (((Data.Calculations.IMemberExpression)m).ParentDimension.DimensionType == Data.DimensionTypes.Measure)
                    {
                        mv.Parameters[0].Assign(m);
                    }
                    else
                    {
                        mv.Parameters[1].Value.Append(m);
                    }
                }

                // The measured value is translated in Axis scope with no dimension, and its
                // element becomes the sort key.
                orderParameter = MeasuredValueTranslator.Translate(mv, null, TranslationScope.Axis, null, tInfo).TranslationElement;
            }
            else
            {
                // Only the caption path needs a dimension, to build Dimension.CurrentMember;
                // sorting by tuple accepts a null dimension.
                if (dimension == null)
                    throw new InvalidOperationException("Cannot sort a set by dimension when dimension is null.");

                IElement properties = MDXElementFactory.CreateElement("Properties");
                properties.Parameters[0].Value = TranslationHelper.CreateMember(dimension.Name + ".CurrentMember");
                // Dimensions sort by Caption, converted with Val only when they are marked
                // OLAPSortAsNumeric.
                {
                    // The quotes are part of the static string, so the property name is emitted as
                    // a string literal: Properties(Dim.CurrentMember, "Caption").
                    properties.Parameters[1].Value = StaticStringElement.Create("\"Caption\"");
                    if (dimension.OLAPSortAsNumeric)
                    {
                        // Val turns the caption into a number, so captions 10 and 9 sort as 9, 10
                        // instead of the text order 10, 9.
                        IElement valElement = MDXElementFactory.CreateElement("Val");
                        valElement.Parameters[0].Value = properties;
                        properties = valElement;
                    }
                }
                orderParameter = properties;
            }

            IElement result = MDXElementFactory.CreateElement("orderstring");
            result.Parameters[0].Value = setExpression;
            result.Parameters[1].Value = orderParameter;
            // The IgnoreCase directions produce the same keywords as their plain counterparts;
            // only breakHierarchy changes the keyword.
            if (sortType == SortingType.Ascending || sortType == SortingType.IgnoreCaseAscending)
            {
                // BASC and BDESC sort across the hierarchy while ASC and DESC keep children under
                // their parents; TranslateQuerySectionCombination passes true for whole sections
                // and AddDrillElements passes false for drilled sets.
                if (breakHierarchy)
                {
                    result.Parameters[2].Value = StaticStringElement.Create("BASC");
                }
                else
                {
                    result.Parameters[2].Value = StaticStringElement.Create("ASC");
                }
            }
            else if (sortType == SortingType.Descending || sortType == SortingType.IgnoreCaseDescending)
            {
                if (breakHierarchy)
                {
                    result.Parameters[2].Value = StaticStringElement.Create("BDESC");
                }
                else
                {
                    result.Parameters[2].Value = StaticStringElement.Create("DESC");
                }
            }

            // With SortingType.None and a sorting tuple, this element goes back with parameter 2
            // still unset.
            return result;
        }

        // returns true if the levels of the two collections are the same
        // the order the levels are stored in each collection does not matter
        private static bool SameLevels(Data.LevelReadOnlyCollection collection1, Data.LevelReadOnlyCollection collection2)
        {
            // Order is ignored and duplicates are not counted: {Year, Year} and {Year, Month}
            // compare equal because each Year is found in the second collection. Contains gets the
            // level object here, while the scoping checks look levels up by name.
            if (collection1.Count != collection2.Count) return false;
            for (int i = 0; i < collection1.Count; i++)
            {
                if (!collection2.Contains(collection1[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the caption expression text for VisualTotals: for above true and indices 0, 1, 0
        /// it returns "CalcAbove: " + Str(Rnd(1000)) + " * %%%0,1,0", and the prefix becomes
        /// CalcBelow when above is false. The three numbers are the query section index, the slicer
        /// index within it and the calculation index within the slicer.
        /// </summary>
        private string CreateVisualTotalPatternStringForCalculationsAboveOrBelow(bool above, int querySectionIndex, int slicerIndexInQuerySection, int calculationIndexInSlicer)
        {
            string pattern;

            if (above)
            {
                pattern = "CalcAbove";
            }
            else
            {
                pattern = "CalcBelow";
            }

            StringBuilder result = new StringBuilder();
            result.Append("\"" + pattern + ": \" + Str(Rnd(1000)) + \" * ");
            result.Append("%%%" + querySectionIndex + "," + slicerIndexInQuerySection + "," + calculationIndexInSlicer + "\"");
            return result.ToString();
        }

        /// <summary>
        /// Turns a slicer's calculations above or below into a set of calculated members: null when
        /// the chosen collection is empty, {c0} for one, and a left-nested Union chain for several,
        /// so three calculations give Union(Union({c0}, {c1}), {c2}). Each calculation is
        /// translated in Axis scope against the slicer's dimension and looked up in
        /// MdxCalculatedMembers by the translated unique name.
        /// </summary>
        IElement CreateSubTotalCalculationElementInRegularMode(Data.Slicers.ISlicer slicer, CalculationPosition position)
        {
            Data.Calculations.CalculatedMemberCollection calcs = null;
            if (position == CalculationPosition.Above)
                calcs = slicer.CalculationsAbove;
            else
                calcs = slicer.CalculationsBelow;
            if (calcs.Count == 0)
                return null;

            if (calcs.Count == 1)
            {
                IElement member = MemberExpressionTranslator.Translate((Data.Calculations.IMemberExpression)calcs[0], slicer.Dimensionality, TranslationScope.Axis, null, translationInfo);

                IElement calcMbr = translationInfo.MdxCalculatedMembers[member.UniqueName];

                return TranslationHelper.CreateSetFromMember(member);
            }

            IElement result = null;
            // The loop runs Count - 1 times; iteration i unions the accumulated set with
            // calculation i + 1, and the first iteration seeds the left operand from calculation
            // 0.
            for (int i = 0; i < calcs.Count - 1; i++)
            {
                IElement set0 = MDXElementFactory.CreateElement("Union");
                if (i == 0)
                {
                    IElement member = MemberExpressionTranslator.Translate((Data.Calculations.IMemberExpression)calcs[0], slicer.Dimensionality, TranslationScope.Axis, null, translationInfo);
                    IElement calcMbr = translationInfo.MdxCalculatedMembers[member.UniqueName];

                    set0.Parameters[0].Value = TranslationHelper.CreateSetFromMember(member);
                }
                else
                {
                    set0.Parameters[0].Value = result;
                }

                IElement member2 = MemberExpressionTranslator.Translate((Data.Calculations.IMemberExpression)calcs[i + 1], slicer.Dimensionality, TranslationScope.Axis, null, translationInfo);
                IElement calcMbr2 = translationInfo.MdxCalculatedMembers[member2.UniqueName];

                set0.Parameters[1].Value = TranslationHelper.CreateSetFromMember(member2);
                result = set0;
            }
            return result;
        }
        /// <summary>
        /// Builds a visual-totals set around a slicer's translation for the single-calculation case
        /// only; a collection with any other count returns null. The totals set is
        /// Union({Dim.CurrentMember.Parent}, slicerElement), and VisualTotals gets the caption
        /// pattern built with calculation index 0.
        /// </summary>
        IElement CreateSubTotalCalculationElementInExpandMode(Data.Slicers.ISlicer slicer, CalculationPosition position, IElement slicerTranslationElement, int querySectionIndex, int slicerIndexInQuerySection)
        {
            Data.Calculations.CalculatedMemberCollection calcs = null;
            if (position == CalculationPosition.Above)
                calcs = slicer.CalculationsAbove;
            else
                calcs = slicer.CalculationsBelow;
            if (calcs.Count == 1)
            {
                // Above: the parent already leads the union, so the VisualTotals element is
                // returned directly.
                if (position == CalculationPosition.Above)
                {
                    IElement visualTotalsElement = MDXElementFactory.CreateElement("VisualTotals");
                    StaticStringElement ss = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                    ss.Value = this.CreateVisualTotalPatternStringForCalculationsAboveOrBelow(true, querySectionIndex, slicerIndexInQuerySection, 0);

                    IElement visualTotalsSet = MDXElementFactory.CreateElement("Union");
                    visualTotalsSet.Parameters[0].Value = TranslationHelper.CreateSetFromMember(slicer.Dimensionality.Name + ".CurrentMember.Parent");
                    visualTotalsSet.Parameters[1].Value = slicerTranslationElement;

                    visualTotalsElement.Parameters[0].Value = visualTotalsSet;
                    visualTotalsElement.Parameters[1].Value = ss;

                    return visualTotalsElement;
                }
                // Below: the same VisualTotals set is built with the CalcBelow pattern and then
                // reordered so that the total comes last.
                IElement visualTotalsBelowElement = MDXElementFactory.CreateElement("VisualTotals");
                StaticStringElement ssBelow = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                ssBelow.Value = this.CreateVisualTotalPatternStringForCalculationsAboveOrBelow(false, querySectionIndex, slicerIndexInQuerySection, 0);

                IElement setBelow = MDXElementFactory.CreateElement("Union");
                setBelow.Parameters[0].Value = TranslationHelper.CreateSetFromMember(slicer.Dimensionality.Name + ".CurrentMember.Parent");
                setBelow.Parameters[1].Value = slicerTranslationElement;

                visualTotalsBelowElement.Parameters[0].Value = setBelow;
                visualTotalsBelowElement.Parameters[1].Value = ssBelow;

                // The set is aliased as an InlineSet under a fresh bracketed GUID so that the
                // union below can refer to its first member by name.
                string memberName = "[" + Guid.NewGuid().ToString() + "]";
                IElement inlineSet1 = MDXElementFactory.CreateElement("InlineSet");
                inlineSet1.Parameters[0].Value = visualTotalsBelowElement;
                inlineSet1.Tags[0].Value = memberName;

                // Subset from position 1 drops the first tuple, the parent total, and the union
                // then appends that member, alias.Item(0).Item(0), at the end; a VisualTotals
                // result of {Total, A, B} becomes {A, B, Total}.
                IElement subset = MDXElementFactory.CreateElement("Subset");
                subset.Parameters[0].Value = inlineSet1;

                StaticNumericElement sne = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
                sne.Value = 1;

                subset.Parameters[1].Value = sne;

                IElement set = MDXElementFactory.CreateElement("Union");
                set.Parameters[0].Value = subset;
                set.Parameters[1].Value = TranslationHelper.CreateSetFromMember(memberName + ".Item(0).Item(0)");

                return set;
            }
            return null;
        }
        #endregion

        #region Private translation methods for Analytic Question components that require complex translations (i.e. not TranslateFunctions)

        /// <summary>
        /// For the dimension's current member, keeps the elements of slicerElement on the same
        /// hierarchy line as it: Filter keeps an element when the outer item is its ancestor, it is
        /// the outer item's ancestor, or both are the same member. Both loop sets are InlineSet
        /// aliases under fresh GUID names read through .Current.Item(0), so only the first member
        /// of each tuple is compared.
        /// </summary>
        private IElement CreateScopeGenerateFunction(Data.IDimension slicerDimensionality, IElement slicerElement)
        {
            string memberName = "[" + Guid.NewGuid().ToString() + "]";
            string memberName2 = "[" + Guid.NewGuid().ToString() + "]";
            // The two IsAncestor tests cover both directions: outer above inner, then inner above
            // outer.
            IElement isAnc = MDXElementFactory.CreateElement("IsAncestor");
            isAnc.Parameters[0].Value = TranslationHelper.CreateMember(memberName + ".Current.Item(0)");
            isAnc.Parameters[1].Value = TranslationHelper.CreateMember(memberName2 + ".Current.Item(0)");

            IElement isAnc2 = MDXElementFactory.CreateElement("IsAncestor");
            isAnc2.Parameters[0].Value = TranslationHelper.CreateMember(memberName2 + ".Current.Item(0)");
            isAnc2.Parameters[1].Value = TranslationHelper.CreateMember(memberName + ".Current.Item(0)");

            IElement Or = MDXElementFactory.CreateElement("Or");
            Or.Parameters[0].Value = isAnc;
            Or.Parameters[1].Value = isAnc2;

            // The IS test reuses the same member elements held by the first IsAncestor, so those
            // element objects appear twice in the tree.
            IElement eq = MDXElementFactory.CreateElement("IS");
            eq.Parameters[0].Value = isAnc.Parameters[0].Value;
            eq.Parameters[1].Value = isAnc.Parameters[1].Value;

            IElement Or2 = MDXElementFactory.CreateElement("Or");
            Or2.Parameters[0].Value = Or;
            Or2.Parameters[1].Value = eq;

            IElement inlineSet1 = MDXElementFactory.CreateElement("InlineSet");
            inlineSet1.Parameters[0].Value = TranslationHelper.CreateSetFromMember(slicerDimensionality.Name + ".CurrentMember");
            inlineSet1.Tags[0].Value = memberName;

            IElement generateSet = MDXElementFactory.CreateElement("GenerateSet");
            generateSet.Parameters[0].Value = inlineSet1;

            IElement inlineSet2 = MDXElementFactory.CreateElement("InlineSet");
            inlineSet2.Parameters[0].Value = slicerElement;
            inlineSet2.Tags[0].Value = memberName2;

            IElement member = MDXElementFactory.CreateElement("Filter");
            member.Parameters[0].Value = inlineSet2;
            member.Parameters[1].Value = Or2;
            generateSet.Parameters[1].Value = member;

            return generateSet;
        }

        /// <summary>
        /// Same filter as the overload above, but the outer loop runs over a caller-supplied set
        /// instead of the current member alone, so each member of generateFunctionFirstSet
        /// contributes the related elements of slicerElement.
        /// </summary>
        private IElement CreateScopeGenerateFunction(IElement generateFunctionFirstSet, IElement slicerElement)
        {
            string memberName = "[" + Guid.NewGuid().ToString() + "]";
            string memberName2 = "[" + Guid.NewGuid().ToString() + "]";
            IElement isAnc = MDXElementFactory.CreateElement("IsAncestor");
            isAnc.Parameters[0].Value = TranslationHelper.CreateMember(memberName + ".Current.Item(0)");
            isAnc.Parameters[1].Value = TranslationHelper.CreateMember(memberName2 + ".Current.Item(0)");

            IElement isAnc2 = MDXElementFactory.CreateElement("IsAncestor");
            isAnc2.Parameters[0].Value = TranslationHelper.CreateMember(memberName2 + ".Current.Item(0)");
            isAnc2.Parameters[1].Value = TranslationHelper.CreateMember(memberName + ".Current.Item(0)");

            IElement Or = MDXElementFactory.CreateElement("Or");
            Or.Parameters[0].Value = isAnc;
            Or.Parameters[1].Value = isAnc2;

            IElement eq = MDXElementFactory.CreateElement("IS");
            eq.Parameters[0].Value = isAnc.Parameters[0].Value;
            eq.Parameters[1].Value = isAnc.Parameters[1].Value;

            IElement Or2 = MDXElementFactory.CreateElement("Or");
            Or2.Parameters[0].Value = Or;
            Or2.Parameters[1].Value = eq;

            IElement inlineSet1 = MDXElementFactory.CreateElement("InlineSet");
            inlineSet1.Parameters[0].Value = generateFunctionFirstSet;
            inlineSet1.Tags[0].Value = memberName;

            IElement generateSet = MDXElementFactory.CreateElement("GenerateSet");
            generateSet.Parameters[0].Value = inlineSet1;

            IElement inlineSet2 = MDXElementFactory.CreateElement("InlineSet");
            inlineSet2.Parameters[0].Value = slicerElement;
            inlineSet2.Tags[0].Value = memberName2;

            IElement member = MDXElementFactory.CreateElement("Filter");
            member.Parameters[0].Value = inlineSet2;
            member.Parameters[1].Value = Or2;
            generateSet.Parameters[1].Value = member;

            return generateSet;
        }
        /// <summary>
        /// Translates one query section into a set expression with the same branch walk, cache,
        /// scoping and linking as TranslateSlicer, plus section-aware rules: a link to a slicer of
        /// the same section becomes a GenerateSet that reruns the current slicer once per member of
        /// the next slicer's result. The first such GenerateSet, or a shortcut or subtree result,
        /// becomes the section expression; otherwise the last slicer visited supplies it.
        /// </summary>
        QuerySectionTranslationResult TranslateQuerySection(Data.QuerySection[] querySections, int index, Data.Axis axis)
        {
            Data.QuerySection querySection = querySections[index];
            Hashtable translationCache = new Hashtable();
            QuerySectionTranslationResult result = null;
            IElement newQuerySectionElementSetExpression = null;           

            // Branches are built only from the section's last slicer.
            TranslationBranchCollection branch = TranslationBranchBuilder.GetBranches(querySection.Slicers[querySection.Slicers.Count - 1]); 
            SlicerTranslationResult transResult = null;
            for (int j = 0; j < branch.Count; j++)
            {
                for (int i = branch[j].Slicers.Count - 1; i >= 0; i--)
                {
                    if (translationCache.ContainsKey(branch[j].Slicers[i]))
                    {
                        transResult = translationCache[branch[j].Slicers[i]] as SlicerTranslationResult;
                    }
                    else
                    {
                        // Sections on the background axis translate in Background scope, every
                        // other axis in Axis scope.
                        if (axis == Data.Axis.Background)
                        {
                            transResult = SlicerTranslator.Translate(branch[j].Slicers[i], TranslationScope.Background, axis, translationInfo);
                        }
                        else
                        {
                            transResult = SlicerTranslator.Translate(branch[j].Slicers[i], TranslationScope.Axis, axis, translationInfo);
                        }

                        // Scoping here is keyed by the section dimension's Name and compares level
                        // Names, where TranslateSlicer uses unique names; the levels compared
                        // belong to the whole section, not to the branch slicer.
                        if (translationInfo.ScopeInfo != null && translationInfo.ScopeInfo.ContainsKey(querySection.Dimension.Name))
                        {
                            ScopeInfo sInfo = translationInfo.ScopeInfo[querySection.Dimension.Name];
                            Data.LevelReadOnlyCollection levelCollection = sInfo.Slicer.GetLevels();
                            Data.LevelReadOnlyCollection slicerLevels = querySection.GetLevels();
                            bool sameLevels = levelCollection.Count == slicerLevels.Count;
                            for (int c = 0; c < levelCollection.Count && sameLevels == true; c++)
                            {
                                if (!slicerLevels.Contains(levelCollection[c].Name))
                                {
                                    sameLevels = false;
                                }
                            }
                            if (sameLevels)
                            {
                                IElement intersect = MDXElementFactory.CreateElement("Intersect");
                                intersect.Parameters[0].Value = sInfo.TranslationElement;
                                intersect.Parameters[1].Value = transResult.TranslationElement;
                                transResult.TranslationElement = intersect;
                            }
                            else
                            {
                                // The mismatch case builds the same named
                                // descendants-and-ascendants set as TranslateSlicer does.
                                IElement generateSet = MDXElementFactory.CreateElement("GenerateSet");
                                generateSet.Parameters[0].Value = sInfo.TranslationElement;
                                IElement member = TranslationHelper.CreateMember(sInfo.Dimension.Name + ".CurrentMember");
                                IElement descendants = MDXElementFactory.CreateElement("Descendants");
                                IElement ascendants = MDXElementFactory.CreateElement("Ascendants");
                                descendants.Parameters[0].Value = member;
                                ascendants.Parameters[0].Value = member;

                                IElement union = MDXElementFactory.CreateElement("Union");
                                union.Parameters[0].Value = descendants;
                                union.Parameters[1].Value = ascendants;
                                generateSet.Parameters[1].Value = union;
                                string namedSetUniqueName = "[" + Guid.NewGuid().ToString() + "]";
                                CreateNamedSet(namedSetUniqueName, generateSet, translationInfo);

                                IElement newExpression = MDXElementFactory.CreateElement("Intersect");

                                IElement namedSetIdentifier = MDXElementFactory.CreateElement("NamedSetIdentifier");
                                namedSetIdentifier.Tags[0].Value = namedSetUniqueName;

                                newExpression.Parameters[0].Value = transResult.TranslationElement;
                                newExpression.Parameters[1].Value = namedSetIdentifier;

                                transResult.TranslationElement = newExpression;
                            }
                        }

                        // As in TranslateSlicer, the cached result already carries any scoping
                        // wrapper, and SlicerTranslations keeps the first entry per UniqueID.
                        translationCache.Add(branch[j].Slicers[i], transResult);
                        Data.Slicers.ISlicer sKey = branch[j].Slicers[i];
                        if (!translationInfo.SlicerTranslations.ContainsKey(sKey.UniqueID))
                        {
                            translationInfo.SlicerTranslations.Add(sKey.UniqueID, new SlicerTranslationInfo(sKey, transResult.TranslationElement));
                        }
                    }

                    // Each slicer except the last of its branch is linked to the slicer after it;
                    // the same-level case matches TranslateSlicer exactly.
                    if (i < branch[j].Slicers.Count - 1)
                    {
                        if (SameLevels(branch[j].Slicers[i].GetLevels(), branch[j].Slicers[i + 1].GetLevels()))
                        {
                            SlicerTranslationResult slicerTransResult = translationCache[branch[j].Slicers[i + 1]] as SlicerTranslationResult;
                            SlicerTranslationInput slicerTransInput = transResult.SlicerInputInfo[branch[j].Slicers[i + 1].UniqueID];

                            IElement transElementOwner = slicerTransResult.TranslationElement.Owner;
                            for (int k = 0; k < slicerTransInput.TargetParameters.Count; k++)
                            {
                                slicerTransInput.TargetParameters[k].Value = slicerTransResult.TranslationElement;
                            }
                            if (transElementOwner != null && transElementOwner.Name == "UnionForGenerate" && transElementOwner.Owner != null && transElementOwner.Owner.Name == "GenerateSet")
                            {
                                transElementOwner.Parameters[1].Value = transResult.TranslationElement;
                            }
                        }
                        else
                        {
                            // Cleared inside the DescendantsSlicer and SubTreeSlicer branches; any
                            // other slicer kind falls through to the handling at the end of this
                            // block.
                            bool skipTweak = true;

                            if (branch[j].Slicers[i] is Data.Slicers.Selection.DescendantsSlicer)
                            {
                                skipTweak = false;
                                bool madeTheTrick = false;
                                if (branch[j].Slicers[i + 1] is Data.Slicers.MemberSlicer)
                                {

                                    Data.Parameterization.AssignableCollection ac = (branch[j].Slicers[i + 1] as Data.Parameterization.IParameterized).Parameters[0].Value.AsCollection;
                                    // Descendants of the All member alone become Union({All},
                                    // MembersMetadata(level)) with the dimension's level at index
                                    // 1; unlike the subtree shortcut there is no
                                    // CubeDimensionsWithAllLevel check and no Include Ancestor
                                    // test, so the All member is always included.
                                    if (ac.Count == 1 && ac[0] is Data.AllMember)
                                    {
                                        Data.AllMember all = ac[0] as Data.AllMember;
                                        IElement allTranslation = MemberExpressionTranslator.Translate(all, all.ParentDimension, TranslationScope.Axis, null, translationInfo);
                                        string levelName = ((Data.MemberBase)all).ParentDimension.Levels[1].Name;

                                        IElement allMembersMetadata = MDXElementFactory.CreateElement("MembersMetadata");
                                        allMembersMetadata.Parameters[0].Value = TranslationHelper.CreateLevel(levelName);
                                        IElement ret = MDXElementFactory.CreateElement("Union");
                                        ret.Parameters[0].Value = TranslationHelper.CreateSetFromMember(allTranslation);
                                        ret.Parameters[1].Value = allMembersMetadata;

                                        newQuerySectionElementSetExpression = ret;
                                        madeTheTrick = true;
                                    }
                                }
                                if (!madeTheTrick)
                                {
                                    // When the next slicer belongs to this same section the
                                    // current slicer is rerun per member: its reserved parameters
                                    // receive Dim.CurrentMember, and a GenerateSet with the ALL
                                    // flag iterates the next slicer's result, each step yielding
                                    // Union({Dim.CurrentMember}, this slicer's translation).
                                    if (querySection.Slicers.Contains(branch[j].Slicers[i + 1]))
                                    {
                                        IElement generateSet = MDXElementFactory.CreateElement("GenerateSet");
                                        StaticStringElement sse = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                                        sse.Value = "ALL";
                                        generateSet.Parameters[2].Value = sse;
                                        Data.Dimension dim = querySection.Dimension as Data.Dimension;
                                        IElement member = TranslationHelper.CreateMember(dim.Name + ".CurrentMember");

                                        SlicerTranslationInput slicerTransInput = transResult.SlicerInputInfo[branch[j].Slicers[i + 1].UniqueID];
                                        for (int k = 0; k < slicerTransInput.TargetParameters.Count; k++)
                                        {
                                            slicerTransInput.TargetParameters[k].Value = member;
                                        }

                                        IElement union = MDXElementFactory.CreateElement("Union");
                                        // The name UnionForGenerate marks this union so later
                                        // links can recognize it as the body of a GenerateSet and
                                        // put a new translation in its place.
                                        union.Name = "UnionForGenerate";
                                        union.Parameters[2].Value = sse;

                                        IElement unionFirstSet = TranslationHelper.CreateSetFromMember(dim.Name + ".CurrentMember");

                                        union.Parameters[1].Value = transResult.TranslationElement;
                                        union.Parameters[0].Value = unionFirstSet;
                                        generateSet.Parameters[1].Value = union;

                                        SlicerTranslationResult slicerTransResultLast = translationCache[branch[j].Slicers[i + 1]] as SlicerTranslationResult;
                                        // When the next slicer's element already sits two levels
                                        // under a GenerateSet, the chain is extended: the new
                                        // GenerateSet takes the owner's second argument as its
                                        // source and takes its place, so slicers S0, S1, S2 can
                                        // yield Generate(S2, Union({cm}, Generate(S1, Union({cm},
                                        // S0)))).
                                        if (slicerTransResultLast.TranslationElement.Owner != null && slicerTransResultLast.TranslationElement.Owner.Owner != null && slicerTransResultLast.TranslationElement.Owner.Owner.Name == "GenerateSet")
                                        {
                                            IElement transElementOwner = slicerTransResultLast.TranslationElement.Owner;
                                            generateSet.Parameters[0].Value = transElementOwner.Parameters[1].Value;
                                            transElementOwner.Parameters[1].Value = generateSet;
                                        }
                                        else
                                        {
                                            // Otherwise the next slicer's whole translation
                                            // becomes the source that this GenerateSet iterates.
                                            generateSet.Parameters[0].Value = slicerTransResultLast.TranslationElement;
                                        }

                                        // Only the first GenerateSet made for the section becomes
                                        // its expression; later ones are reached through the
                                        // nesting above.
                                        if (newQuerySectionElementSetExpression == null)
                                        {
                                            newQuerySectionElementSetExpression = generateSet;
                                        }
                                    }
                                    else
                                    {
                                        // A next slicer from outside this section is plugged in
                                        // directly, with the same owner rewrite as the descendants
                                        // case in TranslateSlicer.
                                        SlicerTranslationResult slicerTransResult = translationCache[branch[j].Slicers[i + 1]] as SlicerTranslationResult;
                                        SlicerTranslationInput slicerTransInput = transResult.SlicerInputInfo[branch[j].Slicers[i + 1].UniqueID];
                                        IElement transElementOwner = slicerTransResult.TranslationElement.Owner;
                                        for (int k = 0; k < slicerTransInput.TargetParameters.Count; k++)
                                        {
                                            slicerTransInput.TargetParameters[k].Value = slicerTransResult.TranslationElement;
                                        }
                                        if (transElementOwner != null && transElementOwner.Owner != null && transElementOwner.Owner.Name == "GenerateSet")
                                        {
                                            transElementOwner.Parameters[1].Value = transResult.TranslationElement;
                                        }
                                    }
                                }
                            }
                            else if (branch[j].Slicers[i] is Data.Slicers.Selection.SubTreeSlicer)
                            {
                                // Subtree handling matches TranslateSlicer, except that the All
                                // member is translated in Axis | Slicer scope and the shortcut or
                                // subtree result becomes the section expression.
                                bool madeTheTrick = false;
                                if (branch[j].Slicers[i + 1] is Data.Slicers.MemberSlicer)
                                {

                                    Data.Parameterization.AssignableCollection ac = (branch[j].Slicers[i + 1] as Data.Parameterization.IParameterized).Parameters[0].Value.AsCollection;
                                    if (ac.Count == 1 && ac[0] is Data.AllMember)
                                    {
                                        Data.AllMember all = ac[0] as Data.AllMember;
                                        string cubeDimensionWithAllLevel = all.ParentDimension.Name;
                                        // Same All-member subtree handling as in TranslateSlicer:
                                        // madeTheTrick is set only when the dimension is not
                                        // listed. A listed dimension falls through to normal
                                        // linking.
                                        if(!translationInfo.CubeDimensionsWithAllLevel.ContainsKey(cubeDimensionWithAllLevel))
                                        {
                                            IElement allMembersMetadata = MDXElementFactory.CreateElement("MembersMetadata");
                                            allMembersMetadata.Parameters[0].Value = TranslationHelper.CreateMember(cubeDimensionWithAllLevel);
                                            if((bool)(Data.StaticBoolean)(branch[j].Slicers[i] as Data.Parameterization.IParameterized).Parameters["Include Ancestor"].Value.AsIAssignable)
                                            {
                                               newQuerySectionElementSetExpression = MDXElementFactory.CreateElement("Union");
                                               newQuerySectionElementSetExpression.Parameters[0].Value = TranslationHelper.CreateSetFromMember(MemberExpressionTranslator.Translate(all, all.ParentDimension, TranslationScope.Axis | TranslationScope.Slicer, null, translationInfo));
                                               newQuerySectionElementSetExpression.Parameters[1].Value = allMembersMetadata;
                                            }
                                            else
                                            {
                                                newQuerySectionElementSetExpression = allMembersMetadata;
                                            }

                                            madeTheTrick = true;
                                        }
                                    }
                                }

                                if (!madeTheTrick)
                                {
                                    SlicerTranslationResult slicerTransResult = translationCache[branch[j].Slicers[i + 1]] as SlicerTranslationResult;
                                    SlicerTranslationInput slicerTransInput = transResult.SlicerInputInfo[branch[j].Slicers[i + 1].UniqueID];
                                    for (int k = 0; k < slicerTransInput.TargetParameters.Count; k++)
                                    {
                                        slicerTransInput.TargetParameters[k].Value = slicerTransResult.TranslationElement;
                                    }
                                    // The subtree translation becomes the section expression and
                                    // replaces any expression an earlier branch set.
                                    newQuerySectionElementSetExpression = transResult.TranslationElement;
                                }
                                skipTweak = false;
                            }

                            // Other slicer kinds: a next slicer inside this section again yields a
                            // per-member GenerateSet, but the reserved parameters receive
                            // Descendants(Dim.CurrentMember, level) at this slicer's first level
                            // instead of the bare current member.
                            if (skipTweak)
                            {
                                if (querySection.Slicers.Contains(branch[j].Slicers[i + 1]))
                                {
                                    IElement generateSet = MDXElementFactory.CreateElement("GenerateSet");
                                    StaticStringElement sse = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                                    sse.Value = "ALL";
                                    generateSet.Parameters[2].Value = sse;
                                    Data.Dimension dim = querySection.Dimension as Data.Dimension;
                                    IElement member = TranslationHelper.CreateMember(dim.Name + ".CurrentMember");

                                    Data.LevelReadOnlyCollection slicerLevels = branch[j].Slicers[i].GetLevels();
                                    IElement scopeFunctionFirstSet = NonSlicerTranslator.Translate(slicerLevels[0], ((Data.Calculations.ILevelExpression)slicerLevels[0]).ParentDimension, TranslationScope.Axis, null, translationInfo);
                                    IElement newScopeFunction = MDXElementFactory.CreateElement("Descendants");
                                    newScopeFunction.Parameters[0].Value = member;
                                    newScopeFunction.Parameters[1].Value = scopeFunctionFirstSet;
                                    SlicerTranslationInput slicerTransInput = transResult.SlicerInputInfo[branch[j].Slicers[i + 1].UniqueID];
                                    for (int k = 0; k < slicerTransInput.TargetParameters.Count; k++)
                                    {
                                        slicerTransInput.TargetParameters[k].Value = newScopeFunction;
                                    }

                                    IElement union = MDXElementFactory.CreateElement("Union");
                                    union.Name = "UnionForGenerate";
                                    union.Parameters[2].Value = sse;

                                    IElement unionFirstSet = TranslationHelper.CreateSetFromMember(querySection.Dimension.Name + ".CurrentMember");

                                    union.Parameters[1].Value = transResult.TranslationElement;
                                    union.Parameters[0].Value = unionFirstSet;
                                    generateSet.Parameters[1].Value = union;

                                    SlicerTranslationResult slicerTransResultLast = translationCache[branch[j].Slicers[i + 1]] as SlicerTranslationResult;
                                    // Unlike the descendants case, this nesting check also
                                    // requires the owner to be named UnionForGenerate.
                                    if (slicerTransResultLast.TranslationElement.Owner != null && slicerTransResultLast.TranslationElement.Owner.Name == "UnionForGenerate" && slicerTransResultLast.TranslationElement.Owner.Owner != null && slicerTransResultLast.TranslationElement.Owner.Owner.Name == "GenerateSet")
                                    {
                                        IElement transElementOwner = slicerTransResultLast.TranslationElement.Owner;
                                        generateSet.Parameters[0].Value = transElementOwner.Parameters[1].Value;
                                        transElementOwner.Parameters[1].Value = generateSet;
                                    }
                                    else
                                    {
                                        generateSet.Parameters[0].Value = slicerTransResultLast.TranslationElement;
                                    }
                                    if (newQuerySectionElementSetExpression == null)
                                    {
                                        newQuerySectionElementSetExpression = generateSet;
                                    }
                                }
                                else
                                {
                                    // A next slicer outside the section is narrowed to this
                                    // slicer's first level: for an AllLevel the input is the set
                                    // of that level's first member, built without the next
                                    // slicer's result, otherwise DescendantsSet(nextElement,
                                    // level).
                                    SlicerTranslationResult slicerTransResult = translationCache[branch[j].Slicers[i + 1]] as SlicerTranslationResult;
                                    Data.ILevel currentLevel = branch[j].Slicers[i].GetLevels()[0];
                                    IElement newScopeFunction = null;
                                    IElement currentScopeLevel = null;
                                    if (currentLevel is Data.AllLevel)
                                    {
                                        newScopeFunction = TranslationHelper.CreateSetFromMember(MemberExpressionTranslator.Translate((currentLevel.Members[0] as Data.Calculations.IMemberExpression), branch[j].Slicers[i].Dimensionality, TranslationScope.Axis, null, translationInfo));
                                    }
                                    else
                                    {
                                        currentScopeLevel = NonSlicerTranslator.Translate(currentLevel, ((Data.Calculations.ILevelExpression)currentLevel).ParentDimension, TranslationScope.Axis, null, translationInfo);
                                        newScopeFunction = MDXElementFactory.CreateElement("DescendantsSet");
                                        newScopeFunction.Parameters[0].Value = slicerTransResult.TranslationElement;
                                        newScopeFunction.Parameters[1].Value = currentScopeLevel;
                                    }

                                    SlicerTranslationInput slicerTransInput = transResult.SlicerInputInfo[branch[j].Slicers[i + 1].UniqueID];
                                    IElement transElementOwner = slicerTransResult.TranslationElement.Owner;
                                    for (int k = 0; k < slicerTransInput.TargetParameters.Count; k++)
                                    {
                                        slicerTransInput.TargetParameters[k].Value = newScopeFunction;
                                    }
                                    if (transElementOwner != null && transElementOwner.Owner != null && transElementOwner.Owner.Name == "GenerateSet")
                                    {
                                        transElementOwner.Parameters[1].Value = transResult.TranslationElement;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Without any GenerateSet, shortcut or subtree result, the section expression is the
            // translation of the last slicer visited, index 0 of the final branch.
            if (newQuerySectionElementSetExpression == null)
            {
                newQuerySectionElementSetExpression = transResult.TranslationElement;
            }

            result = new QuerySectionTranslationResult(newQuerySectionElementSetExpression);
            return result;
        }

        /// <summary>
        /// Checks is the slicer can be scoped.
        /// </summary>
        /// <param name="slicer">The <see cref="ISlicer"/> being examined.</param>
        bool IsScopable(Data.Slicers.ISlicer slicer)
        {
            // Only DescendantsSlicer and MemberSlicer count as not scopable; every other kind,
            // SubTreeSlicer included, returns true and makes TranslateQuerySectionCombination join
            // its section with GenerateSet.
            if (slicer is Data.Slicers.Selection.DescendantsSlicer || slicer is Data.Slicers.MemberSlicer)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Registers a calculated member named calculatedMemberName that applies Sum, Avg,
        /// CountSet, Max or Min to aggregatedSet, and returns a member reference to it. The member
        /// is appended to MdxCalculatedMembers with no duplicate check, so callers pass a fresh
        /// bracketed name each time.
        /// </summary>
        IElement Aggregate(Data.IDimension parentDimension, string calculatedMemberName, int solveOrder, Data.AggregationTypes aggregation, IElement aggregatedSet)
        {
            string dimensionName = parentDimension.Name;
            IElement aggregationFunction;
            switch (aggregation)
            {
                case Data.AggregationTypes.Sum:
                    aggregationFunction = MDXElementFactory.CreateElement("Sum");
                    break;
                case Data.AggregationTypes.Avg:
                    aggregationFunction = MDXElementFactory.CreateElement("Avg");
                    break;
                case Data.AggregationTypes.Count:
                    aggregationFunction = MDXElementFactory.CreateElement("CountSet");
                    break;
                case Data.AggregationTypes.Max:
                    aggregationFunction = MDXElementFactory.CreateElement("Max");
                    break;
                case Data.AggregationTypes.Min:
                    aggregationFunction = MDXElementFactory.CreateElement("Min");
                    break;
                default:
                    aggregationFunction = null;
                    break;
            }
            aggregationFunction.Parameters[0].Value = aggregatedSet;
            IElement calculatedMember = MDXElementFactory.CreateElement("CalculatedMember");
            StaticStringElement sse = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
            sse.Value = dimensionName;
            // Parameter 0 holds the dimension name as plain text and parameter 1 the aggregation
            // formula; the name goes in both the tag and the unique name.
            calculatedMember.Parameters[0].Value = sse;
            calculatedMember.Parameters[1].Value = aggregationFunction;
            calculatedMember.Tags[0].Value = calculatedMemberName;
            calculatedMember.UniqueName = calculatedMemberName;

            // The solve order is kept as ready-made text in a tag: solveOrder 5 gives ",
            // SOLVE_ORDER =5".
            calculatedMember.Tags["SolveOrder"].Value = ", SOLVE_ORDER =" + solveOrder;

            translationInfo.MdxCalculatedMembers.Add(calculatedMember);
            return TranslationHelper.CreateMember(calculatedMemberName);
        }
        /// <summary>
        /// Appends an Aggregate function for each <see cref="ICalculationExpression"/> of <see cref="CalculatedMemberStatic"/> type in this <see cref="CalculatedMemberCollection"/> above a <see cref="CrossJoin"/> or a <see cref="Set"/> function.
        /// </summary>
        /// <param name="setExpression">The expression representing the current translation of the set from which the aggregations might be applied. They will be applied from the first to the last, in the orther they were added to the collection.
        //If the collection is empty the expression will be returned unchanged.</param>
        ///<param name="scope">The scope within which the Aggregation functions will be applied.</param>
        ///<remarks>For instance if the collection is empty the expression returned will be the input expression, if this collection has one Aggregation function then the expression returned will be the expression Aggregate(expression); if it has 2 the express returned will be Aggregate(Aggregate(expression)), etc.</remarks>
        IElement AddSubTotalsToStaticSet(IElement setExpression, Data.IDimensionEnumerator scope, Data.Calculations.CalculatedMemberCollection subTotals, CalculationPosition position, int positionInAxis, bool otherAxesHoldCalculations)
        {
            // Only subtotals below the set are supported; Above throws NotSupportedException
            // before anything is registered.
            if (position == CalculationPosition.Above)
            {
                throw (new NotSupportedException());
            }
            IElement result = null;

            // With no subtotals the set passes through untouched.
            if (subTotals.Count == 0)
            {
                result = setExpression;
            }
            else
            {
                // Each subtotal becomes Union(previous, {aggregate over the original
                // setExpression}), so two subtotals give Union(Union(set, {agg0}), {agg1}); the
                // aggregates sit side by side and each covers the same input set.
                Data.Calculations.CalculatedMember calcMbr0 = subTotals[0];

                Guid value = Guid.NewGuid();
                
                string unique = value.ToString();
                IElement unionElement = MDXElementFactory.CreateElement("Union");
                unionElement.Parameters[0].Value = setExpression;
                // The solve order is VERY_LARGE_SOLVEORDER minus positionInAxis, so a section at
                // position 2 gets a solve order two below one at position 0; the member name is
                // the GUID in brackets while the caption binding gets the bare GUID.
                unionElement.Parameters[1].Value = TranslationHelper.CreateSetFromMember(Aggregate(calcMbr0.ParentDimension, "[" + unique + "]", TranslationHelper.VERY_LARGE_SOLVEORDER - positionInAxis, calcMbr0.AggregationType, setExpression));
                translationInfo.MetadataBinder.BindToMemberCaption(unique, calcMbr0);
                

                result = unionElement;
            }
            // Subtotals from index 1 onward are appended the same way, each with its own fresh
            // GUID and caption binding.
            if (subTotals.Count > 1)
            {
                for (int i = 1; i < subTotals.Count;i++)
                {
                Data.Calculations.CalculatedMember calcMbr = subTotals[i];
                string unique = System.Guid.NewGuid().ToString();
                IElement unionElement = MDXElementFactory.CreateElement("Union");
                unionElement.Parameters[0].Value = result;
                unionElement.Parameters[1].Value = TranslationHelper.CreateSetFromMember(Aggregate(calcMbr.ParentDimension, "[" + unique + "]", TranslationHelper.VERY_LARGE_SOLVEORDER - positionInAxis, calcMbr.AggregationType, setExpression));               
                translationInfo.MetadataBinder.BindToMemberCaption(unique, calcMbr);
                
                result = unionElement;
                }
            }
            return result;
        }
        /// <summary>
        /// Appends an Aggregate function for each <see cref="ICalculationExpression"/> of <see cref="CalculatedMemberStatic"/> type in this <see cref="CalculatedMemberCollection"/> above a <see cref="CrossJoin"/> or a <see cref="GenerateSet"/> function.
        /// </summary>
        /// <param name="setExpression">The expression representing the current translation of the set from which the aggregations might be applied. They will be applied from the first to the last, in the orther they were added to the collection.
        /// If the collection is empty the expression will be returned unchanged.</param>
        ///<param name="scope">The scope within which the Aggregation functions will be applied.</param>
        ///<remarks>For instance if the collection is empty the expression returned will be the input expression, if this collection has one Aggregation function then the expression returned will be the expression Aggregate(expression); if it has 2 the express returned will be Aggregate(Aggregate(expression)), etc.</remarks>
        IElement AddSubTotalsToDynamicSet(IElement setExpression, Data.IDimensionEnumerator scope, Data.Calculations.CalculatedMemberCollection subTotals, CalculationPosition position, int positionInAxis)
        {
            // The same Above restriction as the static variant applies.
            if (position == CalculationPosition.Above)
            {
                throw (new NotSupportedException());
            }
            IElement result = null;

                // result starts as the input set, so zero subtotals return it unchanged and the
                // loop below always has a left operand.
                result = setExpression;

            if (subTotals.Count == 1)
            {
                Data.Calculations.CalculatedMember calcMbr = subTotals[0];

                Guid value = Guid.NewGuid();

                string unique = value.ToString();
                IElement unionElement = MDXElementFactory.CreateElement("Union");
                unionElement.Parameters[0].Value = setExpression;
                // Here the solve order is VERY_LARGE_SOLVEORDER plus positionInAxis, the opposite
                // direction from the static variant: position 2 ends up two above position 0.
                unionElement.Parameters[1].Value = TranslationHelper.CreateSetFromMember(Aggregate(calcMbr.ParentDimension, "[" + unique + "]", TranslationHelper.VERY_LARGE_SOLVEORDER + positionInAxis, calcMbr.AggregationType, setExpression));


                translationInfo.MetadataBinder.BindToMemberCaption(unique, calcMbr);

                result = unionElement;

            }
            else if (subTotals.Count > 1)
            {
                // For several subtotals the loop starts at index 0 on the input set, so the shape
                // matches the static variant: Union(Union(set, {agg0}), {agg1}).
                for (int i = 0; i < subTotals.Count; i++)
                {
                    Data.Calculations.CalculatedMember calcMbr = subTotals[i];
                    string unique = System.Guid.NewGuid().ToString();
                    IElement unionElement = MDXElementFactory.CreateElement("Union");
                    unionElement.Parameters[0].Value = result;
                    unionElement.Parameters[1].Value = TranslationHelper.CreateSetFromMember(Aggregate(calcMbr.ParentDimension, "[" + unique + "]", TranslationHelper.VERY_LARGE_SOLVEORDER + positionInAxis, calcMbr.AggregationType, setExpression));

                    translationInfo.MetadataBinder.BindToMemberCaption(unique, calcMbr);

                    result = unionElement;
                }
            }
            return result;
        }

        /// <summary>
        /// Expands drilled members inside a set; with no drilled members the set comes back
        /// unchanged. A single-level section without sorting gets DrillDownMember(set,
        /// Hierarchize(drills), RECURSIVE); every other case runs a GenerateSet over the set,
        /// drills each current member separately and, when sorting is requested, orders each
        /// member's drilled result.
        /// </summary>
        IElement AddDrillElements(IElement setExpression, Data.IDimension dimension, Data.ILevelEnumerator originalLevels, Data.IMemberEnumerator drilledMembers, SortingType sortType, IList<Data.IMember> sortingTuple)
        {
            if (drilledMembers.Count > 0)
            {
                Set drills = (Set)MDXElementFactory.CreateElement("Set");
                for (int i = 0; i < drilledMembers.Count; i++)
                {
                    Tuple tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
                    // Each drilled member is translated against the section dimension in Axis
                    // scope and wrapped in its own one-member tuple.
                    IElement m = MemberExpressionTranslator.Translate((Data.Calculations.IMemberExpression)drilledMembers[i], dimension, TranslationScope.Axis, null, translationInfo);
                    tuple.Elements.Add(m);
                    drills.Elements.Add(tuple);
                }




                // The one-step form needs both a single original level and SortingType.None;
                // multi-level sections take the per-member path even without sorting.
                if (originalLevels.Count == 1 && sortType == SortingType.None)
                {
                    IElement drillDownMember2 = MDXElementFactory.CreateElement("DrillDownMember");
                    drillDownMember2.Parameters[0].Value = setExpression;
                    IElement hier = MDXElementFactory.CreateElement("Hierarchize");
                    hier.Parameters[0].Value = drills;
                    drillDownMember2.Parameters[1].Value = hier;
                    StaticStringElement sse = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                    sse.Value = "RECURSIVE";
                    drillDownMember2.Parameters[2].Value = sse;
                    return drillDownMember2;
                }

                // Per-member form: GenerateSet(set, DrillDownMember({Dim.CurrentMember}, drills,
                // RECURSIVE)); for the set {Europe, Asia} with drills {Europe}, the Europe step
                // expands Europe and the Asia step returns Asia as it is.
                IElement generateSet = MDXElementFactory.CreateElement("GenerateSet");
                generateSet.Parameters[0].Value = setExpression;
                IElement member = TranslationHelper.CreateMember(dimension.Name + ".CurrentMember");
                IElement set = TranslationHelper.CreateSetFromMember(member);
                StaticStringElement sse2 = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                sse2.Value = "RECURSIVE";
                IElement drillDownMember = MDXElementFactory.CreateElement("DrillDownMember");
                drillDownMember.Parameters[0].Value = set;
                drillDownMember.Parameters[2].Value = sse2;
                // Unsorted drills are hierarchized; sorted ones keep their input order and each
                // drill result is ordered with breakHierarchy false, which keeps children under
                // their parents.
                if (sortType == SortingType.None)
                {
                    IElement hier = MDXElementFactory.CreateElement("Hierarchize");
                    hier.Parameters[0].Value = drills;
                    drillDownMember.Parameters[1].Value = hier;
                }
                else
                {
                    drillDownMember.Parameters[1].Value = drills;
                    drillDownMember = AddSorting(drillDownMember, dimension, sortType, sortingTuple, false, translationInfo);
                }
                generateSet.Parameters[1].Value = drillDownMember;
                return generateSet;
            }

            return setExpression;
        }

        /// <summary>
        /// Removes excluded members as Except(set, {(m1), (m2), ...}), or returns the set unchanged
        /// when nothing is excluded; excluded members are translated in Axis scope with no
        /// dimension passed.
        /// </summary>
        IElement AddExceptElement(IElement setExpression, Data.IMemberEnumerator excludedMembers)
        {
            if (excludedMembers.Count > 0)
            {
                Set members = (Set)MDXElementFactory.CreateElement("Set");
                for (int i = 0; i < excludedMembers.Count; i++)
                {
                    Tuple tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
                    tuple.Elements.Add(MemberExpressionTranslator.Translate((Data.Calculations.IMemberExpression)excludedMembers[i], null, TranslationScope.Axis, null, translationInfo));
                    members.Elements.Add(tuple);
                }
                IElement except = MDXElementFactory.CreateElement("Except");
                except.Parameters[0].Value = setExpression;                
                except.Parameters[1].Value = members;
                return except;
            }
            return setExpression;
        }
        /// <summary>
        /// Joins a section to the ones before it by iterating the left set: GenerateSet(leftSet,
        /// CrossJoin({(D1.CurrentMember, D2.CurrentMember, ...)}, rightSet)), one CurrentMember per
        /// left dimension in order. With left dimensions Product and Region each left tuple is
        /// paired with rightSet as evaluated while that tuple is current, so a right set that
        /// depends on the current members can differ from row to row.
        /// </summary>
        IElement ApplyGenerateFunction(IElement leftSet, Data.IDimensionEnumerator leftDimensions, IElement rightSet, Data.IDimension rightDimension, Data.ILevelEnumerator rightLevels, Data.Calculations.CalculatedMemberCollection calculationsBelow, Data.Calculations.CalculatedMemberCollection calculationsAbove, Data.IDimensionEnumerator scope, Data.IMemberEnumerator membersToDrill, Data.IMemberEnumerator membersToExclude, SortingType sortType, List<Data.IMember> sortingTuple, bool breakHierarchy)
        {
            Tuple tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
            int i;
            DimensionCollection downDimensions = new DimensionCollection();
            if (scope != null)
            {
                for (i = 0; i < scope.Count; i++)
                {
                    downDimensions.Add(scope[i]);
                }
            }
            // The current-member tuple follows the order of leftDimensions, which must match the
            // dimension order of the tuples in leftSet.
            for (i = 0; i < leftDimensions.Count; i++)
            {
                string lDim = leftDimensions[i].Name;
                IElement tm = TranslationHelper.CreateMember(lDim+".CurrentMember");
                tuple.Elements.Add(tm);
                downDimensions.Add(leftDimensions[i]);
            }

            Set downSet = (Set)MDXElementFactory.CreateElement("Set");
            downSet.Elements.Add( tuple);
            IElement cross = MDXElementFactory.CreateElement("CrossJoin");
            cross.Parameters[0].Value = downSet;
            cross.Parameters[1].Value = rightSet;
            IElement generate = MDXElementFactory.CreateElement("GenerateSet");
            generate.Parameters[0].Value= leftSet;
                generate.Parameters[1].Value= cross;
            return generate;
        }

        /// <summary>
        /// Joins a section to the ones before it with a single CrossJoin(leftSet, rightSet'), where
        /// rightSet' is rightSet with the excluded members removed and the drilled members
        /// expanded, so the right set is evaluated once instead of once per left tuple.
        /// </summary>
        IElement ApplyCrossJoinFunction(IElement leftSet, Data.IDimensionEnumerator leftDimensions, IElement rightSet, Data.IDimension rightDimension, Data.ILevelEnumerator rightLevels, Data.Calculations.CalculatedMemberCollection calculationsBelow, Data.Calculations.CalculatedMemberCollection calculationsAbove, Data.IDimensionEnumerator scope, Data.IMemberEnumerator membersToDrill, Data.IMemberEnumerator membersToExclude, SortingType sortType, List<Data.IMember> sortingTuple, bool breakHierarchy)
        {
            int i;
            DimensionCollection downDimensions = new DimensionCollection();
            for(i=0;i<leftDimensions.Count;i++)
            {
                downDimensions.Add(leftDimensions[i]);
            }
            if (scope != null)
            {
                for (i = 0; i < leftDimensions.Count; i++)
                {
                    downDimensions.Add(leftDimensions[i]);
                }
            }
            IElement downElem = AddExceptElement(rightSet, membersToExclude);
            IElement dSort = AddSorting(downElem, rightDimension, sortType, sortingTuple, breakHierarchy, translationInfo);
            dSort = AddDrillElements(downElem, rightDimension, rightLevels, membersToDrill, sortType, sortingTuple);
            IElement cross = MDXElementFactory.CreateElement("CrossJoin");
            cross.Parameters[0].Value = leftSet;
            cross.Parameters[1].Value = dSort;
            return cross;
        }
        /// <summary>
        /// Gathers consecutive sections into one NonEmptyCrossJoin element instead of nesting them:
        /// the element is marked with a fixed UniqueName, and its last parameter holds the index of
        /// the next free set slot.
        /// </summary>
        private IElement ApplyNonEmptyCrossJoinFunction(IElement leftSet, Data.IDimensionEnumerator leftDimensions, IElement rightSet, Data.IDimension rightDimension, Data.ILevelEnumerator rightLevels, Data.Calculations.CalculatedMemberCollection calculationsBelow, Data.Calculations.CalculatedMemberCollection calculationsAbove, Data.IDimensionEnumerator scope, Data.IMemberEnumerator membersToDrill, Data.IMemberEnumerator membersToExclude, SortingType sortType, List<Data.IMember> sortingTuple, bool breakHierarchy)
        {
            string tag = "37B5329C-5654-43e0-8360-17E48F604FB7";

            IElement result = null;
            int paramOffset;

            // A left set with the marker is the element from the previous call: its counter gives
            // this call's slot and is then raised by one. The first call stores left in slot 0,
            // right in slot 1 and counter 2; a second call puts its right set in slot 2 and raises
            // the counter to 3.
            if (leftSet.UniqueName == tag)
            {
                result = leftSet;
                int count = result.Parameters.Count;
                double previousValue = ((StaticNumericElement)(result.Parameters[count - 1].Value)).Value;
                paramOffset = System.Convert.ToInt32(previousValue);
                previousValue += 1.0;
                ((StaticNumericElement)(result.Parameters[count - 1].Value)).Value = previousValue;
            }
            else
            {
                // The first call of a chain creates the element, puts the left set in slot 0,
                // starts the counter at 2 in the last parameter and leaves slot 1 for the right
                // set.
                result = MDXElementFactory.CreateElement("NonEmptyCrossJoin");
                result.UniqueName = tag;

                result.Parameters[0].Value = leftSet;
                StaticNumericElement value = (StaticNumericElement) MDXElementFactory.CreateElement("StaticNumericElement");
                value.Value = 2.0;
                result.Parameters[result.Parameters.Count - 1].Value = value;
                paramOffset = 1;
            }

            int i;
            DimensionCollection downDimensions = new DimensionCollection();
            for (i = 0; i < leftDimensions.Count; i++)
            {
                downDimensions.Add(leftDimensions[i]);
            }
            if (scope != null)
            {
                for (i = 0; i < scope.Count; i++)
                {
                    downDimensions.Add(scope[i]);
                }
            }
            // Only the right set is stored; exclusion, sorting and drilling were applied by the
            // caller before the call.
            result.Parameters[paramOffset].Value = rightSet;
            return result;
        }
        /// <summary>
        /// Chooses between a slicer's calculations above and below its members; both subtotal
        /// helpers reject Above.
        /// </summary>
        enum CalculationPosition { Above, Below }

        /// <summary>
        /// Turns one combination, one query section per dimension in dimension order, into a set.
        /// Each section is translated, then loses its first slicer's excluded members, is sorted
        /// with breakHierarchy true and has its drilled members expanded, in that order; later
        /// sections are joined onto the running result one at a time.
        /// </summary>
        IElement TranslateQuerySectionCombination(Data.QuerySection[] querySections, int[] querySectionOrdinals, Data.IDimensionEnumerator scope, Data.Axis axis, bool otherAxesHoldCalculations)
        {
            QuerySectionTranslationResult qsTranslationResult;
            // A single section needs no join; its prepared set is the result.
            if (querySections.Length == 1)
            {
                qsTranslationResult = TranslateQuerySection(querySections, 0, axis);
                IElement translationElement = qsTranslationResult.TranslationElement;

                translationElement = AddExceptElement(translationElement, querySections[0].Slicers[0].MembersToExclude);
                translationElement = AddSorting(translationElement, querySections[0].Dimension, querySections[0].SortingType, querySections[0].SortingTuple, true, translationInfo);
                translationElement = AddDrillElements(translationElement, querySections[0].Dimension, querySections[0].Slicers[0].GetLevels(), querySections[0].MembersToDrill, querySections[0].SortingType, querySections[0].SortingTuple);
                return translationElement;
            }
            else
            {
                qsTranslationResult = TranslateQuerySection(querySections, 0, axis);
                IElement qsResult = qsTranslationResult.TranslationElement;

                qsResult = AddExceptElement(qsResult, querySections[0].Slicers[0].MembersToExclude);
                qsResult = AddSorting(qsResult, querySections[0].Dimension, querySections[0].SortingType, querySections[0].SortingTuple, true, translationInfo);
                qsResult = AddDrillElements(qsResult, querySections[0].Dimension, querySections[0].Slicers[0].GetLevels(), querySections[0].MembersToDrill, querySections[0].SortingType, querySections[0].SortingTuple);

                int i;
                DimensionCollection previousQuerySectionsDimensions = new DimensionCollection();
                previousQuerySectionsDimensions.Add(querySections[0].Dimension);

                // Counts calculations above and below on the first slicer of every section seen so
                // far, plus one per member slicer with calculated members; once non-zero, every
                // later descendants or member section uses CrossJoin instead of NonEmptyCrossJoin,
                // so one calculation below on the first section forces CrossJoin for them all.
                int visualCalcNumber = querySections[0].Slicers[0].CalculationsAbove.Count + querySections[0].Slicers[0].CalculationsBelow.Count;

                // Becomes true as soon as any section so far is on the measure dimension, and from
                // then on it also rules out NonEmptyCrossJoin.
                bool isScope = querySections[0].Dimension.DimensionType == Data.DimensionTypes.Measure;
                for (i = 1; i < querySections.Length; i++)
                {
                    qsTranslationResult = TranslateQuerySection(querySections, i, axis);
                    IElement qsExpression = qsTranslationResult.TranslationElement;


                    qsExpression = AddExceptElement(qsExpression, querySections[i].Slicers[0].MembersToExclude);
                    qsExpression = AddSorting(qsExpression, querySections[i].Dimension, querySections[i].SortingType, querySections[i].SortingTuple, true, translationInfo);
                    qsExpression = AddDrillElements(qsExpression, querySections[i].Dimension, querySections[i].Slicers[0].GetLevels(), querySections[i].MembersToDrill, querySections[i].SortingType, querySections[i].SortingTuple);
                    isScope = isScope || querySections[i].Dimension.DimensionType == Data.DimensionTypes.Measure;
                    Data.Slicers.ISlicer previousQuerySectionSlicer = querySections[i - 1].Slicers[0];
                    Data.Slicers.ISlicer currentQuerySectionSlicer = querySections[i].Slicers[0];

                    visualCalcNumber += currentQuerySectionSlicer.CalculationsAbove.Count + currentQuerySectionSlicer.CalculationsBelow.Count;

                    // A scopable slicer, or any section with a non-empty sorting tuple, is joined
                    // with GenerateSet so it is evaluated per left tuple; descendants and member
                    // slicers are cross joined.
                    if (this.IsScopable(currentQuerySectionSlicer) || (querySections[i].SortingTuple != null && querySections[i].SortingTuple.Count > 0))
                    {
                        qsResult = ApplyGenerateFunction(qsResult, previousQuerySectionsDimensions, qsExpression, querySections[i].Dimension, querySections[i].GetLevels(), currentQuerySectionSlicer.CalculationsBelow, currentQuerySectionSlicer.CalculationsAbove, scope, querySections[i].MembersToDrill, currentQuerySectionSlicer.MembersToExclude, querySections[i].SortingType, querySections[i].SortingTuple, false);
     
                    }
                    else if (currentQuerySectionSlicer is Data.Slicers.Selection.DescendantsSlicer)
                    {
                        // NonEmptyCrossJoin is used only with no visual calculations so far, no
                        // measure dimension so far and no calculations on other axes; consecutive
                        // qualifying sections pile into the same NonEmptyCrossJoin element.
                        if (visualCalcNumber == 0 && !isScope && !otherAxesHoldCalculations)
                        {
                            qsResult = ApplyNonEmptyCrossJoinFunction(qsResult, previousQuerySectionsDimensions, qsExpression, querySections[i].Dimension, querySections[i].GetLevels(), currentQuerySectionSlicer.CalculationsBelow, currentQuerySectionSlicer.CalculationsAbove, scope, querySections[i].MembersToDrill, currentQuerySectionSlicer.MembersToExclude, querySections[i].SortingType, querySections[i].SortingTuple, false);
     
                        }
                        else
                        {
                            qsResult = ApplyCrossJoinFunction(qsResult, previousQuerySectionsDimensions, qsExpression, querySections[i].Dimension, querySections[i].GetLevels(), currentQuerySectionSlicer.CalculationsBelow, currentQuerySectionSlicer.CalculationsAbove, scope, querySections[i].MembersToDrill, currentQuerySectionSlicer.MembersToExclude, querySections[i].SortingType, querySections[i].SortingTuple, false);

                        }
                    }
                    else if (currentQuerySectionSlicer is Data.Slicers.MemberSlicer)
                    {
                        Data.Slicers.MemberSlicer ms = currentQuerySectionSlicer as Data.Slicers.MemberSlicer;

                        // Calculated members picked directly in a member slicer count as one
                        // visual calculation, for this section and every later one.
                        visualCalcNumber += ms.ContainsCalculatedMembers ? 1 : 0;          

                        if (visualCalcNumber == 0 && !isScope && !otherAxesHoldCalculations)
                        {
                            qsResult = ApplyNonEmptyCrossJoinFunction(qsResult, previousQuerySectionsDimensions, qsExpression, querySections[i].Dimension, querySections[i].GetLevels(), currentQuerySectionSlicer.CalculationsBelow, currentQuerySectionSlicer.CalculationsAbove, scope, querySections[i].MembersToDrill, currentQuerySectionSlicer.MembersToExclude, querySections[i].SortingType, querySections[i].SortingTuple, false);
                        }
                        else
                        {
                            qsResult = ApplyCrossJoinFunction(qsResult, previousQuerySectionsDimensions, qsExpression, querySections[i].Dimension, querySections[i].GetLevels(), currentQuerySectionSlicer.CalculationsBelow, currentQuerySectionSlicer.CalculationsAbove, scope, querySections[i].MembersToDrill, currentQuerySectionSlicer.MembersToExclude, querySections[i].SortingType, querySections[i].SortingTuple, false);

                        }
                    }
                    else
                    {
                        qsResult = ApplyCrossJoinFunction(qsResult, previousQuerySectionsDimensions, qsExpression, querySections[i].Dimension, querySections[i].GetLevels(), currentQuerySectionSlicer.CalculationsBelow, currentQuerySectionSlicer.CalculationsAbove, scope, querySections[i].MembersToDrill, currentQuerySectionSlicer.MembersToExclude, querySections[i].SortingType, querySections[i].SortingTuple, false);

                    }

                    // Dimensions pile up so that the next join builds its current-member tuple
                    // over the dimensions of all earlier sections.
                    previousQuerySectionsDimensions.Add(querySections[i].Dimension);
                }
                return qsResult;
            }
        }
        #endregion

        #region ITranslator Members

        /// <summary>
        /// Translates an <see cref="IQuerySectionCollection"/> object into MDX.
        /// </summary>
        /// <param name="querySections">The collection to translate.</param>
        /// <param name="scope">The current scope of the translation.</param>
        /// <param name="translationInfo">A <see cref="TranslationInfo"/> object containing information about the translation.</param>
        /// <returns>An <see cref="IElement"/> object that can be translated into MDX.</returns>
        public IElement Translate(Data.QuerySectionCollection querySections, Data.IDimensionEnumerator scope, TranslationInfo translationInfo, Data.Axis axis, bool otherAxesHoldCalculations)
        {
            IElement result = null;
            // An empty collection yields an empty Set and leaves the translationInfo field as it
            // was.
            if (querySections.Count == 0)
            {
                return MDXElementFactory.CreateElement("Set");
            }
            // Stored before any helper runs because the instance helpers read the field instead of
            // taking it as an argument; a later call with another TranslationInfo replaces it.
            this.translationInfo = translationInfo;
            // split the query sections collection by dimension
            ArrayList dimsCollectionSequence = new ArrayList();
            // Dimensions are collected once each by unique name, in order of first appearance,
            // even when sections of one dimension are not adjacent.
            Hashtable dimsCollectionsHashTable = new Hashtable();
            int i;
            for (i = 0; i < querySections.Count; i++)
            {
                if (!dimsCollectionsHashTable.ContainsKey(querySections[i].Dimension.UniqueName))
                {
                    dimsCollectionsHashTable.Add(querySections[i].Dimension.UniqueName, querySections[i].Dimension);
                    dimsCollectionSequence.Add(querySections[i].Dimension);
                }
            }
            int j;
            // Each distinct dimension maps to the sub-collection of its sections; the key is the
            // dimension object from the first section seen on it.
            Hashtable qsCollectionsHashtable = new Hashtable(dimsCollectionSequence.Count * 2);
            for (i = 0; i < dimsCollectionSequence.Count; i++)
            {
                qsCollectionsHashtable.Add(dimsCollectionSequence[i], querySections.GetCollectionForDimension(dimsCollectionSequence[i] as Data.IDimension));
            }

            // The number of combinations is the product of the per-dimension section counts: 2
            // sections on one dimension and 3 on another give 6.
            int resultantTuplesCount = 1;
            for (i = 0; i < dimsCollectionSequence.Count; i++)
            {
                resultantTuplesCount *= (qsCollectionsHashtable[dimsCollectionSequence[i]] as Data.QuerySectionCollection).Count;
            }
            ArrayList resultantTuplesSequence = new ArrayList(resultantTuplesCount);
            ArrayList resultantTuplesIndices = new ArrayList(resultantTuplesCount);

            int[] qsCount = new int[dimsCollectionSequence.Count];
            int[] qsCurrentIndex = new int[dimsCollectionSequence.Count];
            // Holds how many consecutive combinations share one section of dimension j: the total
            // divided by the counts of dimensions 0 to j. With counts 2 and 3 it is 3 for the
            // first dimension and 1 for the second, so the first dimension changes slowest.
            int[] qsIndexIncrementeAfter = new int[dimsCollectionSequence.Count];

            for (i = 0; i < qsCount.Length; i++)
            {
                qsCount[i] = 0;
                if (i == 0)
                {
                    qsIndexIncrementeAfter[0] = resultantTuplesCount / (qsCollectionsHashtable[dimsCollectionSequence[i]] as Data.QuerySectionCollection).Count;
                }
                else
                {
                    qsIndexIncrementeAfter[i] = qsIndexIncrementeAfter[i - 1] / (qsCollectionsHashtable[dimsCollectionSequence[i]] as Data.QuerySectionCollection).Count;
                }
                qsCurrentIndex[i] = 0;
            }
            // Lists all combinations like an odometer: with counts 2 and 3 the index pairs come
            // out as (0,0), (0,1), (0,2), (1,0), (1,1), (1,2); each dimension's index moves on
            // after its repeat count and wraps to 0 at its section count.
            for (i = 0; i < resultantTuplesCount; i++)
            {
                Data.QuerySection[] sectionCollection = new Data.QuerySection[dimsCollectionSequence.Count];
                int[] indexCollection = new int[dimsCollectionSequence.Count];
                for (j = 0; j < dimsCollectionSequence.Count; j++)
                {
                    sectionCollection[j] = (qsCollectionsHashtable[dimsCollectionSequence[j]] as Data.QuerySectionCollection)[qsCurrentIndex[j]];
                    indexCollection[j] = qsCurrentIndex[j];
                    qsCount[j] = qsCount[j] + 1;
                    if (qsCount[j] == qsIndexIncrementeAfter[j])
                    {
                        qsCount[j] = 0;
                        qsCurrentIndex[j] = qsCurrentIndex[j] + 1;
                        if (qsCurrentIndex[j] == (qsCollectionsHashtable[dimsCollectionSequence[j]] as Data.QuerySectionCollection).Count)
                        {
                            qsCurrentIndex[j] = 0;
                        }
                    }

                }
                // The chosen sections and their indices are stored at the same position of the two
                // parallel lists.
                resultantTuplesSequence.Add(sectionCollection);
                resultantTuplesIndices.Add(indexCollection);
            }
            // A single combination is translated directly and led by the dummy tuple only when
            // WithDummyMember is set.
            if (resultantTuplesCount == 1)
            {
                if (!withDummyMember)
                {
                    Data.QuerySection[] querySectionbLOCKY = resultantTuplesSequence[0] as Data.QuerySection[];
                    IElement expression = this.TranslateQuerySectionCombination(querySectionbLOCKY, resultantTuplesIndices[0] as int[], scope, axis, otherAxesHoldCalculations);
                    result = expression;
                }
                else
                {
                    Data.QuerySection[] dummyQuerySectionbLOCKY = resultantTuplesSequence[0] as Data.QuerySection[];
                    IElement dummyExpression = this.TranslateQuerySectionCombination(dummyQuerySectionbLOCKY, resultantTuplesIndices[0] as int[], scope, axis, otherAxesHoldCalculations);
                    Set tuple = (Set)MDXElementFactory.CreateElement("Set");
                    for (i = 0; i < dummyQuerySectionbLOCKY.Length; i++)
                    {
                        // The single-combination path names the dimension with
                        // GetDimensionUniqueNameToUse, while the multi-combination path below uses
                        // the dimension's Name.
                        string dsimensionUniqueNameToUse = TranslationHelper.GetDimensionUniqueNameToUse(dimsCollectionSequence[i] as Data.IDimension);
                        int indexForQuerySection = (qsCollectionsHashtable[dimsCollectionSequence[i]] as Data.QuerySectionCollection).IndexOf(dummyQuerySectionbLOCKY[i]);
                        // Dummy members are named by dimension position and section index: the
                        // second dimension's section at index 1 gives the DummyMember constant
                        // followed by 1,1, all in brackets.
                        string dummyMember = "[" + TranslationConstants.DummyMember + dimsCollectionSequence.IndexOf(dimsCollectionSequence[i]).ToString() + "," + indexForQuerySection + "]";
                        // Each dummy is a NULL-valued calculated member registered once per full
                        // name; a name already in MdxCalculatedMembers is reused without a new
                        // definition.
                        if (!this.translationInfo.MdxCalculatedMembers.Contains(dsimensionUniqueNameToUse + "." + dummyMember))
                        {
                            IElement cmDescription = MDXElementFactory.CreateElement("CalculatedMember");
                            StaticStringElement ss2 = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                            ss2.Value = dsimensionUniqueNameToUse;
                            StaticStringElement ss3 = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                            ss3.Value = "NULL";
                            cmDescription.Parameters[0].Value = ss2;
                            cmDescription.Parameters[1].Value = ss3;
                            cmDescription.Tags[0].Value = dummyMember;
                            cmDescription.UniqueName = dsimensionUniqueNameToUse + "." + dummyMember;
                            this.translationInfo.MdxCalculatedMembers.Add(cmDescription);
                        }

                        // All dummy members go into one tuple inside the set: the first dimension
                        // creates it and later dimensions append, giving {(D0.[dummy], D1.[dummy],
                        // ...)}.
                        if (tuple.Elements.Count == 0)
                        {
                            Tuple tmbr = (Tuple)MDXElementFactory.CreateElement("Tuple");
                            tmbr.Elements.Add(TranslationHelper.CreateMember(dsimensionUniqueNameToUse + "." + dummyMember));
                            tuple.Elements.Add(tmbr);
                        }
                        else
                        {
                            Tuple t2 = tuple.Elements[0] as Tuple;
                            t2.Elements.Add(TranslationHelper.CreateMember(dsimensionUniqueNameToUse + "." + dummyMember));
                        }
                    }

                    StaticStringElement ss = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                    ss.Value = "All";
                    // The dummy tuple comes before the combination's set in a Union that carries
                    // the All flag as its third argument.
                    IElement ret = MDXElementFactory.CreateElement("Union");
                    ret.Parameters[0].Value = tuple;
                    ret.Parameters[1].Value = dummyExpression;
                    ret.Parameters[2].Value = ss;
                    result = ret;
                }
            }
            else
            {
                // Several combinations are folded to the left as Union(Union(c0, c1), c2) and so
                // on, where each ck is Union({dummy tuple k}, set k, All); the loop runs Count - 1
                // times and only its first pass builds c0.
                IElement accumulator = null;
                StaticStringElement ss = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                ss.Value = "All";
                
                for (i = 0; i < resultantTuplesCount - 1; i++)
                {
                    IElement ret = MDXElementFactory.CreateElement("Union");

                    if (accumulator == null)
                    {
                        // Combination 0 is translated only here, on the first pass, and wrapped
                        // with its dummy tuple as the left operand.
                        Data.QuerySection[] querySectionblocky = resultantTuplesSequence[i] as Data.QuerySection[];
                        IElement expression1 = this.TranslateQuerySectionCombination(querySectionblocky, resultantTuplesIndices[i] as int[], scope, axis, otherAxesHoldCalculations);
                        // Dummy members
                        Set tuple = (Set)MDXElementFactory.CreateElement("Set");
                        for (j = 0; j < querySectionblocky.Length; j++)
                        {
                            string dimensionUniqueNameToUse = (dimsCollectionSequence[j] as Data.IDimension).Name;
                            int indexForQuerySection = (qsCollectionsHashtable[dimsCollectionSequence[j]] as Data.QuerySectionCollection).IndexOf(querySectionblocky[j]);
                            string dummyMember = "[" + TranslationConstants.DummyMember + dimsCollectionSequence.IndexOf(dimsCollectionSequence[j]).ToString() + "," + indexForQuerySection + "]";
                            if (!this.translationInfo.MdxCalculatedMembers.Contains(dimensionUniqueNameToUse + "." + dummyMember))
                            {
                                IElement cmDescription = MDXElementFactory.CreateElement("CalculatedMember");
                                StaticStringElement ss2 = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                                ss2.Value = dimensionUniqueNameToUse;
                                StaticStringElement ss3 = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                                ss3.Value = "NULL";
                                cmDescription.Parameters[0].Value = ss2;
                                cmDescription.Parameters[1].Value = ss3;
                                cmDescription.Tags[0].Value = dummyMember;
                                cmDescription.UniqueName = dimensionUniqueNameToUse + "." + dummyMember;
                                this.translationInfo.MdxCalculatedMembers.Add(cmDescription);
                            }

                            if (tuple.Elements.Count == 0)
                            {
                                Tuple tmbr = (Tuple)MDXElementFactory.CreateElement("Tuple");
                                tmbr.Elements.Add(TranslationHelper.CreateMember(dimensionUniqueNameToUse + "." + dummyMember));
                                tuple.Elements.Add(tmbr);
                            }
                            else
                            {
                                Tuple t2 = tuple.Elements[0] as Tuple;
                                t2.Elements.Add(TranslationHelper.CreateMember(dimensionUniqueNameToUse + "." + dummyMember));
                            }
                        }

                        IElement ret1 = MDXElementFactory.CreateElement("Union");
                        ret1.Parameters[0].Value = tuple;
                        ret1.Parameters[1].Value = expression1;
                        ret1.Parameters[2].Value = ss;
                        ret.Parameters[0].Value = ret1;
                    }
                    else
                    {
                        // Later passes take the union built so far as the left operand.
                        ret.Parameters[0].Value = accumulator;
                    }
                    // Combination i + 1 is translated and led by its own dummy tuple before being
                    // joined to the running union.
                    Data.QuerySection[] querySectionBLOCKY = resultantTuplesSequence[i + 1] as Data.QuerySection[];
                    IElement expression = this.TranslateQuerySectionCombination(querySectionBLOCKY, resultantTuplesIndices[i + 1] as int[], scope, axis, otherAxesHoldCalculations);
                    // Dummy members
                    Set tuple2 = (Set)MDXElementFactory.CreateElement("Set");
                    for (j = 0; j < querySectionBLOCKY.Length; j++)
                    {
                        string dimensionUniqueNameToUse = (dimsCollectionSequence[j] as Data.Dimension).Name;
                        int indexForQuerySection = (qsCollectionsHashtable[dimsCollectionSequence[j]] as Data.QuerySectionCollection).IndexOf(querySectionBLOCKY[j]);
                        string dummyMember = "[" + TranslationConstants.DummyMember + dimsCollectionSequence.IndexOf(dimsCollectionSequence[j]).ToString() + "," + indexForQuerySection + "]";
                        if (!this.translationInfo.MdxCalculatedMembers.Contains(dimensionUniqueNameToUse + "." + dummyMember))
                        {
                            IElement cmDescription = MDXElementFactory.CreateElement("CalculatedMember");
                            StaticStringElement ss2 = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                            ss2.Value = dimensionUniqueNameToUse;
                            StaticStringElement ss3 = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
                            ss3.Value = "NULL";
                            cmDescription.Parameters[0].Value = ss2;
                            cmDescription.Parameters[1].Value = ss3;
                            cmDescription.Tags[0].Value = dummyMember;
                            cmDescription.UniqueName = dimensionUniqueNameToUse + "." + dummyMember;
                            this.translationInfo.MdxCalculatedMembers.Add(cmDescription);
                        }

                        if (tuple2.Elements.Count == 0)
                        {
                            Tuple tmbr = (Tuple)MDXElementFactory.CreateElement("Tuple");
                            tmbr.Elements.Add(TranslationHelper.CreateMember(dimensionUniqueNameToUse + "." + dummyMember));
                            tuple2.Elements.Add(tmbr);
                        }
                        else
                        {
                            Tuple t2 = tuple2.Elements[0] as Tuple;
                            t2.Elements.Add(TranslationHelper.CreateMember(dimensionUniqueNameToUse + "." + dummyMember));
                        }
                    }



                    IElement ret2 = MDXElementFactory.CreateElement("Union");
                    ret2.Parameters[0].Value = tuple2;
                    ret2.Parameters[1].Value = expression;
                    ret2.Parameters[2].Value = ss;
                    ret.Parameters[1].Value = ret2;

                    ret.Parameters[2].Value = ss;
                    accumulator = ret;
                }

                // After the loop the running union holds every combination in enumeration order.
                result = accumulator;
            }
            // Leading tuples apply only to the rows and columns axes; other axes keep the set as
            // built.
            if (axis == Data.Axis.Rows)
            {
                if (translationInfo.UalQuery.TuplesBeforeRows.Count > 0)
                {
                    result = AddTuplesBeforeAxisSetElement(result, translationInfo.UalQuery.TuplesBeforeRows, TranslationScope.Axis, translationInfo);
                }
            }
            else if (axis == Data.Axis.Columns)
            {
                if (translationInfo.UalQuery.TuplesBeforeColumns.Count > 0)
                {
                    result = AddTuplesBeforeAxisSetElement(result, translationInfo.UalQuery.TuplesBeforeColumns, TranslationScope.Axis, translationInfo);
                }
            }

            // Slicers queued for external translation are translated after the axis set is built,
            // each in Axis | CalculatedMember scope, and the result is written into the parameter
            // stored with it; SlicerTranslations entries recorded during the axis pass win over
            // those from these slicers.
            for (j = 0; j < this.translationInfo.SlicersForExternalTranslation.Count; j++)
            {
                Data.Slicers.ISlicer slicerToTranslate = this.translationInfo.SlicersForExternalTranslation[j].SlicerToTranslate;
                IElement slicerTranslationElement = TranslateSlicer(slicerToTranslate, TranslationScope.Axis|TranslationScope.CalculatedMember, axis, this.translationInfo);
                this.translationInfo.SlicersForExternalTranslation[j].ParameterToAssignSlicerTranslationTo.Value = slicerTranslationElement;
            }
            return result;
            
        }

        #endregion

        /// <summary>
        /// Must be set before Translate is called; it changes only the single-combination result.
        /// </summary>
        public bool WithDummyMember
        {
            get
            {
                return withDummyMember;
            }
            set
            {
                withDummyMember = value;
            }
        }
    }
}
