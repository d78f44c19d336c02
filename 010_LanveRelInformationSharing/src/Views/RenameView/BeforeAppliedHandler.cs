/*
 * Callback taking the RenameView sender and its BeforeAppliedArgs.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Views.RenameView
{
    public delegate void BeforeAppliedHandler(RenameView sender , BeforeAppliedArgs e);
}
