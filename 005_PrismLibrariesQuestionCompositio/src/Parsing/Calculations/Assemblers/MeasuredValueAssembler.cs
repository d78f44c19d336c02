/*
 * Builds a measured value from a list of assembled children. Each child may be a member, set,
 * slicer, whole dimension, level or parameter placeholder. For each child it resolves the owning
 * dimension and a unique ID. Slicers, dimensions and levels are turned into Sets, with a dimension
 * meaning the descendants of its last level and a level meaning its own descendants. Children from
 * a measure dimension fill the measure parameter, and all others are appended to the members
 * parameter. A repeated object, a repeated dimension, a second measure or an unsupported child
 * type stops assembly with a message on that child node. If no measure was set, the owning
 * dimension's default member is used. The formula assembler also delegates here when a formula's
 * first child is not numeric.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System.Collections;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// An assembler function to assemble measured value parse trees
    /// into measured value metadata objects.
    /// </summary>
    internal class MeasuredValueAssembler : AssemblerBase
    {
        #region Fields

        /// <summary>
        /// The current dimension.
        /// </summary>
        private IDimension dimension;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MeasuredValueAssembler class.
        /// </summary>
        public MeasuredValueAssembler(IDimension dimension)
        {
            // Dimension whose default member supplies the measure when the children give none.
            this.dimension = dimension;
        }

        #endregion Constructors

        #region Methods

        #region Public Methods

        /// <summary>
        /// Assembles the RenneTia object that represents the specified <see cref="ParseTreeNode"/>.
        /// </summary>
        /// <param name="childObjects">The already assembled child objects of this node.</param>
        /// <param name="usedObjects">The objects used by the current parse tree's assembled object.</param>
        /// <returns>The RenneTia data object that represents this parse tree node.</returns>
        public override AssemblyResult Assemble(ParseTreeNode node, ArrayList childObjects, BoundObjectCollection usedObjects)
        {
            base.Assemble(node, childObjects, usedObjects);

            // The two hashtables act as sets, using only their keys: one holds dimensions already
            // used and the other holds assigned objects. ms records whether a measure has been
            // set.
            MeasuredValue measuredValue = new MeasuredValue();
            Hashtable dimensions = new Hashtable();
            Hashtable ds = new Hashtable();
            bool ms = false;
            for (int childIdx = 0; childIdx < childObjects.Count; childIdx++)
            {

                // o is the value that will actually be assigned; for slicers, dimensions and
                // levels it is replaced by a Set built from them.
                object o = childObjects[childIdx];
                string uniqueID;
                IDimension parentDimension;
                if (childObjects[childIdx] is IMemberExpression)
                {
                    IMemberExpression member = childObjects[childIdx] as IMemberExpression;

                    parentDimension = member.ParentDimension;
                    uniqueID = (member as IAssignable).UniqueID;
                }
                else if (childObjects[childIdx] is ISet)
                {
                    ISet set = childObjects[childIdx] as ISet;

                    // For a set, the owning dimension comes from its Dimensionality.
                    parentDimension = set.Dimensionality;
                    uniqueID = (set as IAssignable).UniqueID;
                }
                else if (childObjects[childIdx] is ISlicer)
                {
                    ISlicer slicer = childObjects[childIdx] as ISlicer;
                    parentDimension = slicer.Dimensionality;
                    uniqueID = (slicer as IAssignable).UniqueID;
                    o = new Set(slicer);
                }
                else if (childObjects[childIdx] is IDimension)
                {
                    // A bare dimension means every member under its last level, expressed as a
                    // descendants slicer wrapped in a Set.
                    parentDimension = childObjects[childIdx] as IDimension;
                    ILevel lastLevel = parentDimension.LastLevel;
                    ISlicer slicer = DescendantsSlicer.Create(lastLevel);
                    uniqueID = (slicer as IAssignable).UniqueID;
                    o = new Set(slicer);
                }
                else if (childObjects[childIdx] is ILevel)
                {
                    ILevel level = childObjects[childIdx] as ILevel;
                    // A level's owning dimension is read through its ILevelExpression view.
                    parentDimension = (level as ILevelExpression).ParentDimension;
                    ISlicer slicer = DescendantsSlicer.Create(level);
                    uniqueID = (slicer as IAssignable).UniqueID;
                    o = new Set(slicer);
                }
                else if (childObjects[childIdx] is AssignablesPlaceholder)
                {
                    // A placeholder in the first position fills the measure parameter by name. A
                    // placeholder in any later position is appended to the members parameter.
                    if (childIdx == 0)
                    {
                        measuredValue.Parameters["Measured Value Measure"]
                            .Assign((AssignablesPlaceholder)childObjects[childIdx]);
                    }
                    else
                    {
                        // An InvalidOperationException from Append is reported as the same
                        // placeholder being declared twice, attached to that child node.
                        try
                        {
                            (measuredValue.Parameters["Measured Value Members"].Value)
                                .Append((AssignablesPlaceholder)childObjects[childIdx]);
                        }
                        catch (System.InvalidOperationException)
                        {
                            return new AssemblyResult(node.ChildNodes[childIdx], string.Format("The parameter, '{0}', cannot be declared more than once.", childObjects[childIdx]));
            
                        }
                    }
                    // Placeholders skip the duplicate, dimension and measure checks below and are
                    // not recorded in either hashtable.
                    continue;
                }
                else
                {
                    // Any other child type, such as a number or string, ends assembly with an
                    // error on that child.
                    return new AssemblyResult(node.ChildNodes[childIdx], BuildMessage.MemberOrSlicerInMeasuredValue());
                }

                // Compares o, after any wrapping in a Set, with objects already added, using the
                // objects' own equality and hash codes.
                if (ds.ContainsKey(o)) 
                {
                    // Now also check if we already have this specific member in the measured value
                    return new AssemblyResult(node.ChildNodes[childIdx], BuildMessage.MetadataObjectAlreadyUsedInMeasuredValue(uniqueID));
                }

                // Each dimension may appear once. For example, two members of the same dimension
                // make the second one fail here.
                if (dimensions.ContainsKey(parentDimension))
                {
                    return new AssemblyResult(node.ChildNodes[childIdx], BuildMessage.DimensionAlreadyUsedInMeasuredValue(parentDimension.UniqueName));
                }

                // Only one child from a measure dimension is allowed; it goes to parameter 0, and
                // a second such child is rejected.
                if (parentDimension.DimensionType == DimensionTypes.Measure)
                {
                    if (ms)
                    {
                        return new AssemblyResult(node.ChildNodes[childIdx], BuildMessage.MeasureAlreadyUsedInMeasuredValue(uniqueID));
                    }

                    if (o is IAssignable)
                    {
                        measuredValue.Parameters[0].Assign(o as IAssignable);
                    }
                    else if (o is IAssignableWrapper)
                    {
                        measuredValue.Parameters[0].AssignWrappers(o as IAssignableWrapper);
                    }
                    ms = true;
                }
                else
                {
                    // Non-measure children are appended to parameter 1, using the wrapper path
                    // when o is an IAssignableWrapper.
                    if (o is IAssignableWrapper)
                    {
                        measuredValue.Parameters[1].Value.AppendWrapper(o as IAssignableWrapper);
                    }
                    else
                    {
                        measuredValue.Parameters[1].Value.Append(o as IAssignable);
                    }
                }
                // Recording happens only after assignment succeeds, so a rejected child never
                // blocks later ones.
                dimensions.Add(parentDimension, null);
                ds.Add(o, null);

            }

            // Checked by parameter name; when neither a measure child nor a leading placeholder
            // set the measure, the dimension's default member is assigned.
            if (!measuredValue.Parameters["Measured Value Measure"].IsAssigned) 
            {
                measuredValue.Parameters["Measured Value Measure"].Assign(dimension.DefaultMember);
            }

            return new AssemblyResult(measuredValue);
        }

        #endregion Public Methods

        #endregion Methods
    }
}
