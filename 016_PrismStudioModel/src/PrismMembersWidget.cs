/*
 * Defines a widget over a selection widget that lists members and tracks which are selected.
 * Subclasses implement reading and selecting, and the overloads without refreshWidgets pass true.
 */
using System.Collections.Generic;
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES.Documents;

namespace Prism.StudioModel
{
    public abstract class PrismMembersWidget : PrismWidget
    {
        internal PrismMembersWidget(ISelectionWidget widget)
            : base(widget)
        {
            
        }
        
        public abstract string MetadataItem { get; }

        public abstract string Dimensionality { get; }

        public abstract IEnumerable<string> Members { get; }

        public abstract IEnumerable<string> SelectedMembers { get; }
        
        public abstract void ClearSelection(bool refreshWidgets);

        public void ClearSelection()
        {
            ClearSelection(true);
        }

        public abstract void Select(IEnumerable<string> members, bool refreshWidgets);

        /// <summary>
        /// A call with a single bool, such as Select(false), binds here with an empty member array
        /// rather than to the params-only overload.
        /// </summary>
        public void Select(bool refreshWidgets, params string[] members)
        {
            Select(members as IEnumerable<string>, refreshWidgets);
        }

        public void Select(params string[] members)
        {
            Select(members as IEnumerable<string>, true);
        }
    }
}
