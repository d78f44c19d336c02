using System.Collections.Generic;
using System.Linq;

using LanveRel.InformationSharing.UICommands;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.iMenu.WidgetDrills;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Hierarchy = LanveRel.IntelliAppServices.Data.Hierarchy;

namespace LanveRel.InformationSharing.CanvasViews.Items
{
    /// <summary>
    /// The item type for the expand items from the root menu.
    /// </summary>
    public class ExpandRootItem : Item
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandRootItem"/> class.
        /// </summary>
        /// <param name="env">The environment.</param>
        /// <param name="availableHierarchies">The available hierarchies.</param>
        /// <param name="setItem">The set item.</param>
        /// <param name="widgetDimensions">The widget dimensions.</param>
        public ExpandRootItem(Environment env, IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> availableHierarchies, SetItem setItem, Dictionary<IDimension, IDimension> widgetDimensions, ICommandHierarchyMember host) : this(env, availableHierarchies, setItem, widgetDimensions, null, host) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandRootItem"/> class.
        /// </summary>
        /// <param name="env">The environment.</param>
        /// <param name="availableHierarchies">The available hierarchies.</param>
        /// <param name="setItem">The set item.</param>
        /// <param name="widgetDimensions">The widget dimensions.</param>
        /// <param name="members">The members of set item(if exist)</param>
        public ExpandRootItem(Environment env,
            IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> availableHierarchies, SetItem setItem,
            Dictionary<IDimension, IDimension> widgetDimensions,
            IEnumerable<IMember> members, ICommandHierarchyMember host)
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
            Tooltip = Resources.WpfTooltulItems.ExpandTooltip;
            ImageUri = UICommands.Expand.ItemImageUri;
            
            // Children must exist before the default command is chosen, because the item's own
            // command is taken from the first child.
            InitChildren();

            // With no non-leaf hierarchy, or with every drill target rejected, the item keeps no
            // command of its own.
            if (!Items.IsEmpty)
                Command = Items[0].Command;

        }

        /// <summary>
        /// Builds one expand command per valid drill target of each non-leaf hierarchy, with a
        /// separator after each hierarchy that added at least one command.
        /// </summary>
        private void InitChildren(){
            foreach (var kvp in _hierarchies){
                // no need to drill for leafs
                if (kvp.Value.IsLeaf)
                    continue;

                // add a command for each hierarchy

                // not with drilldown to parent
                var added = false;
                // Shared with the stop predicate passed to DrillDownHelper, so a rejected target
                // also ends the walk down that hierarchy.
                var invalidDrill = false;
                kvp.Value.DrillDownHelper(curr => {
                    // The walk starts at the hierarchy item itself, and expanding an item onto
                    // itself is not offered.
                    if (curr == kvp.Value) return;
                    // Drilling into a different dimension that the widget already uses is
                    // rejected.
                    invalidDrill = curr.Dimensionality != kvp.Value.Dimensionality && _dimensions.ContainsKey(curr.Dimensionality);
                    if (invalidDrill) return;

                    added = true;
                    Items.Add(new UICommandItem(
                                  new UICommands.Expand(_env, kvp.Key, curr, _setItem, _members,
                                                        curr.GetDrillDownToParents(kvp.Value), _host)));
                }, curr => invalidDrill);
                // Leaves would get no commands and so produce no separator of their own.
                if (added) Items.Add(new SeparatorItem());
            }

            // Separators are only added after a hierarchy's commands, so at most one trailing
            // separator can remain here; it is dropped so the menu does not end with a divider.
            if (!Items.IsEmpty && Items[Items.Count - 1] is SeparatorItem)
                Items.RemoveAt(Items.Count - 1);
        }

    #region Fields

    private readonly Environment _env;
    private readonly SetItem _setItem;
    private readonly ICommandHierarchyMember _host;
    private readonly IEnumerable<IMember> _members;
    private readonly Dictionary<IDimension, IDimension> _dimensions;
    private readonly IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> _hierarchies;

    #endregion
}
}
