/*
 * Callback receiving a set and cancelable arguments for the event.
 */
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.Views.SlicerView
{
    public delegate void CancelableSetEventHandler(Set set, CancelableEventArgs e);
}
