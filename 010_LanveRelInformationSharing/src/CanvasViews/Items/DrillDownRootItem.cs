/*
 * A drill-down menu item built from the available hierarchies. Each non-leaf hierarchy item is
 * walked with DrillDownHelper, and every reachable target that passes the dimension check gets a
 * DrillDown command. Entries are grouped by hierarchy with separators between groups, and a
 * trailing separator is removed. The item's Command defaults to the first child entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanveRel.InformationSharing.Resources;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSharing.UICommands;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Environment = Prism.Runtime.AES.Host.Environment;
using Hierarchy = LanveRel.IntelliAppServices.Data.Hierarchy;

namespace LanveRel.InformationSharing.CanvasViews.Items
{
	public class DrillDownRootItem : Item
	{
		#region members

        private Environment _env;
        private SetItem _setItem;
        private IEnumerable<IMember> _members;
        /// <summary>
        /// Used only as a lookup, through ContainsKey, for the dimensions already on the widget.
        /// </summary>
        private Dictionary<IDimension, IDimension> _dimensions;
        private IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> _hierarchies;
        private ICommandHierarchyMember _host;

		#endregion members

		#region constructors

        /// <summary>
        /// Passes null for members, so DrillDown commands get a null member set.
        /// </summary>
        public DrillDownRootItem(Environment env, IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> availableHierarchies, SetItem setItem, Dictionary<IDimension, IDimension> widgetDimensions, ICommandHierarchyMember host)
            : this(env, availableHierarchies, setItem, widgetDimensions, null, host)
        {
        }
        public DrillDownRootItem(Environment env, IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> availableHierarchies, SetItem setItem, Dictionary<IDimension, IDimension> widgetDimensions, IEnumerable<IMember> members, ICommandHierarchyMember host)
		{
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(availableHierarchies, "availableHierarchies");
            PrismNullArgumentException.VerifyNotNull(setItem, "setItem");
            PrismNullArgumentException.VerifyNotNull(widgetDimensions, "widgetDimensions");

            _env = env;
            _host = host;
            _setItem = setItem;
            _members = members;
            _dimensions = widgetDimensions;
            _hierarchies = availableHierarchies;

			Tooltip = WpfTooltulItems.DrillDownTooltip;
			ImageUri = DrillDown.ItemImageUri;

			InitChildren();

            if (!Items.IsEmpty)
            {
                Command = Items[0].Command;
            }
		}

		#endregion constructors

        #region methods

        private void InitChildren()
        {
            foreach (var kvp in _hierarchies)
            {
                // Leaf items are skipped and add neither entries nor a separator.
                if (!kvp.Value.IsLeaf)
                {
                    bool added = false;
                    bool invalidDrill = false;

                    // The first delegate is called for each visited item; the second reports the
                    // invalidDrill value left by the most recent visit.
                    LanveRel.IntelliAppServices.iMenu.WidgetDrills.Tools.DrillDownHelper(kvp.Value, curr =>
                    {
                        // The starting item itself is not offered as a drill target.
                        if (curr == kvp.Value)
                        {
                            return;
                        }

                        // Example: when drilling from a Time item, a target in Time is always
                        // allowed, and a target in Product is rejected only when Product is
                        // already among the widget's dimensions.
                        invalidDrill = curr.Dimensionality != kvp.Value.Dimensionality && _dimensions.ContainsKey(curr.Dimensionality);

                        if (invalidDrill)
                        {
                            return;
                        }
                        added = true;
                        // GetDrillDownToParents(curr, kvp.Value) supplies the path that this
                        // DrillDown command receives.
                        Items.Add(new UICommandItem(new DrillDown(_env, kvp.Key, kvp.Value, _setItem, _members, LanveRel.IntelliAppServices.iMenu.WidgetDrills.Tools.GetDrillDownToParents(curr, kvp.Value), _host)));
                    }, curr => invalidDrill);

                    // A separator is added only after a hierarchy that produced at least one
                    // entry, so empty groups leave no separator.
                    if (added)
                    {
                        Items.Add(new SeparatorItem());
                    }
                }
            }

			// At most one separator can trail, because one is added only after a group's entries,
			// so removing the last item is enough.
			if (!Items.IsEmpty && Items[Items.Count - 1] is SeparatorItem)
            {
                Items.RemoveAt(Items.Count - 1);
            }
        }

		#endregion methods
	}
}
