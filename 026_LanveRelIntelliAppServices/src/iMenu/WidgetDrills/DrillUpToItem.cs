/*
 * Builds the "drill up to" menu entries for a set item, with one entry for each ancestor the
 * helper visits, and performs the drill-up when an entry is chosen. CreateItems starts at the
 * item's parent and hands the walk to Tools.DrillUpHelper. That helper gets two callbacks: one
 * adds an entry and one reports whether the ancestor is not drilled. ExecutionBody drills up level
 * by level from the item to the chosen ancestor. It then refreshes either the supplied widget or
 * the host of the item's host.
 */
using System.Collections.Generic;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;

namespace LanveRel.IntelliAppServices.iMenu.WidgetDrills
{
    public class DrillUpToItem : SetBaseItem
    {
        public SetItem LastToDrillUp { get; private set; }

        public DrillUpToItem(SetItem item, SetItem lastToDrillUp, IWidget widgetToRefresh) : this(item, lastToDrillUp)
        {
            WidgetToRefresh = widgetToRefresh;
        }

        public DrillUpToItem(SetItem item, SetItem lastToDrillUp) : base(lastToDrillUp.Caption, item)
        {
            PrismNullArgumentException.VerifyNotNull(lastToDrillUp, "lastToDrillUp");

            if (item.IsRoot)
            {
                throw new System.InvalidOperationException(item.Caption + " is root and cannot be drilled up");
            }

            LastToDrillUp = lastToDrillUp;
            this.Tooltip  = Resources.WidgetDrills.DrillUpTooltip;
        }
       
        public static IEnumerable<DrillUpToItem> CreateItems(SetItem item)   { return CreateItems(item, null); }
        public static IEnumerable<DrillUpToItem> CreateItems(SetItem item, IWidget widgetToRefresh)
        {
            // When the item cannot drill up, the method returns an empty list rather than null, so
            // callers can enumerate the result straight away.
            if (!DrillUpItem.CanDrillUp(item)) return new List<DrillUpToItem>(0);

            SetItem currentPredecessor = (SetItem)item.Parent;
            var     result             = new List<DrillUpToItem>();

            Tools.DrillUpHelper(currentPredecessor,
                                (curr) =>
                                    {
                                        result.Add(new DrillUpToItem(item, curr, widgetToRefresh));
                                    },
                                (curr) =>
                                    {
                                        return !curr.IsDrilled;
                                    });
            
            return result;
        }

        protected override void ExecutionBody()
        {
            // The break comes after the DrillUp call, so LastToDrillUp is drilled up as well. If
            // LastToDrillUp is never reached, the loop continues until Parent is null.
            for(var item = Item; item != null; item = (SetItem)item.Parent)
            {
                item.DrillUp(false, true);

                if (item == LastToDrillUp) break;
            }

            // The widget's refresh command runs only when a widget was supplied. Otherwise the
            // whole host of the item's host is refreshed.
            if(WidgetToRefresh != null) WidgetToRefresh.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            else
                Item.Host.Host.Refresh();
        }
    }
}
