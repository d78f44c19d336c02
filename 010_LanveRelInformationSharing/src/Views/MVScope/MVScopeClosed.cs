/*
 * Callback for a closed scope: the measured value and whether it changed.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Views.MVScope
{
    public delegate void MVScopeClosed(MeasuredValue mv,bool wasChanged);
}
