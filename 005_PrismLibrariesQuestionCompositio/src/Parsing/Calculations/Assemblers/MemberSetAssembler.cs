using Prism.Libraries.QuestionComposition.Data.Parameterization;
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System;
    using System.Collections;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// An assembler to assemble a metadata member set from an
    /// equation parse tree.
    /// </summary>
    internal class MemberSetAssembler : AssemblerBase        
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MemberSetAssembler class.
        /// </summary>
        public MemberSetAssembler()
        {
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

            // An empty member set is reported as an error rather than built as an empty slicer.
            if (childObjects.Count == 0)
            {
                return new AssemblyResult(node, BuildMessage.EmptyMemberSlicer());
            }

            IDimension dims = null;

            MemberSlicer parameter = new MemberSlicer();
            for (int childIndex = 0; childIndex < childObjects.Count; childIndex++)
            {

                IMemberExpression member;
                if (childObjects[childIndex] is IMemberExpression)
                {
                    member = childObjects[childIndex] as IMemberExpression;
                }                
                else
                {
                    // A non-member child is taken to be a slicer, folded into a new calculated
                    // member whose formula is Sum over that slicer, named by a fresh GUID so it
                    // does not collide.
                    ISlicer slicer = childObjects[childIndex] as ISlicer;
                    member = slicer.Dimensionality.CreateCalculatedMember(Guid.NewGuid().ToString());
                    SumFunction sumfunction = new SumFunction();
                    sumfunction.Parameters[0].Assign(slicer);
                    CalculationFormula formula = new CalculationFormula(((ILevelExpression)member.ParentLevel).ParentDimension, "Sum([" + (slicer as IAssignable).UniqueID + "])", sumfunction);
                    (member as CalculatedMember).Formula = formula;
                }

                // Every member must come from the same dimension as the first one.
                if (dims != null && dims != ((ILevelExpression)member.ParentLevel).ParentDimension)
                {
                    return new AssemblyResult(node, BuildMessage.MultipleDimensionsInMemberSlicer());                
                }
     
                parameter.Parameters[0].Value.Append(member);

                dims = ((ILevelExpression)member.ParentLevel).ParentDimension;
            }

            Set set = new Set(parameter);
            // The result is marked as a custom group so it is told apart from a plain set.
            set.IsCustomGroup = true;
            return new AssemblyResult(set);
        }

        #endregion Public Methods

        #endregion Methods
    }
}
