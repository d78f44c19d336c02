/*
 * Handles "DataHierarchy__Hide" for a set item resolved by WidgetDataHierarchyHandlerBase. If
 * removing the item from its host deletes nothing, the parent's drill-down or expansion is undone
 * instead. A root item, or one whose parent is not a SetItem, returns early with active false.
 */
using System.Collections.Generic;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.ObjectModel;


namespace Prism.Service
{
    [ServiceHandler("DataHierarchy__Hide")]
    public class HideDataItemHandler : WidgetDataHierarchyHandlerBase
    {
        protected override HandlerResult HandleRequestCore(IServiceWidget widget, SetItem item, IEnumerable<object> members, string targetItem)
        {
            bool anyDeleted = item.Host.Remove(item);
            SetItem parentSI = null;
                        
            if (!anyDeleted)
            {
                if ((item.IsRoot) || ((parentSI = (item.Parent as SetItem)) == null))
                    return HandlerResult.Valid(this, null, false, true);
                
                // Drilled is checked before expanded, so a parent that is both is only drilled up.
                if (parentSI.IsDrilled)
                    parentSI.DrillUp(false, true);
                else if (parentSI.IsExpanded)
                    parentSI.Collapse(false, true);
            }
           
            // This refresh runs after a successful removal and also after the parent is changed.
            item.Host.Host.Refresh();
            
            return HandlerResult.Valid(this, null, true, true);
        }
    }
}
