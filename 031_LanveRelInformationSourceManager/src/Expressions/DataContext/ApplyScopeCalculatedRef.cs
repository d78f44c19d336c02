using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    /// <summary>
    /// Represents the apply scope calcualtion
    /// </summary>
    public class ApplyScopeCalculatedRef : CalculatedRef
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyScopeCalculatedRef"/> class.
        /// </summary>
        public ApplyScopeCalculatedRef() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyScopeCalculatedRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        public ApplyScopeCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
            : base(dsdoc, refsResolver) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyScopeCalculatedRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        /// <param name="binding">The binding.</param>
        public ApplyScopeCalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver, NQuery.Runtime.ApplyScopeCalculatedBinding binding)
            : base(dsdoc, refsResolver, binding) { }

        #endregion Construction

        /// <summary>
        /// Builds a measured value over the scope from the first member; extra members are ignored.
        /// </summary>
        protected override CalculatedMember GenerateCalculatedMember(IEnumerable<IAssignable> members, IEnumerable<IAssignable> scope, IDimension measureDimension)
        {
            // The first member is passed as is, so an empty member list passes null on.
            return CMTools.CreateMeasuredValueCM(scope, members.FirstOrDefault(), measureDimension);
        }
    }
}
