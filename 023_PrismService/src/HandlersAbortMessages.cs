/*
 * Each property returns a fixed English format string for a reason a request handler gives when it
 * aborts. Most formats have one {0} slot that string.Format fills. ErrorDeserializing has two
 * slots, and several formats have none. Passing fewer arguments than a format has slots makes
 * string.Format throw a FormatException.
 */
namespace Prism.Service
{
    /// <summary>
    /// Reasons the request handlers give when they abort a request (the resource class
    /// <c>HandlerResult.Abort</c> callers read; {0} is the property, widget, panel, field or item).
    /// </summary>
    public static class HandlersAbortMessages
    {
        /// <summary>
        /// Used when the request lacks the key entirely. NullPropertyValue covers a key that is
        /// present but has no value.
        /// </summary>
        public static string MissingProperty { get { return "The request has no '{0}' property."; } }
        public static string NullPropertyValue { get { return "The request property '{0}' has no value."; } }
        /// <summary>
        /// {1} is appended after the colon. For example, string.Format with "pageSize" and "not a
        /// number" gives "The request property 'pageSize' could not be read: not a number".
        /// </summary>
        public static string ErrorDeserializing { get { return "The request property '{0}' could not be read: {1}"; } }
        public static string NullDashboard { get { return "The dashboard was not found."; } }
        /// <summary>
        /// The Null...Name formats take no argument. Their Null... partners take the name that was
        /// looked up and not found: NullWidget with "w1" gives "The widget 'w1' was not found."
        /// </summary>
        public static string NullWidgetKey { get { return "The request names no widget."; } }
        public static string NullWidget { get { return "The widget '{0}' was not found."; } }
        public static string NullPanelName { get { return "The request names no panel."; } }
        public static string NullPanel { get { return "The panel '{0}' was not found."; } }
        public static string NullFieldName { get { return "The request names no field."; } }
        public static string NullField { get { return "The field '{0}' was not found."; } }
        public static string NullHierarchyName { get { return "The request names no hierarchy."; } }
        public static string NullHierarchy { get { return "The hierarchy '{0}' was not found."; } }
        public static string DatasourceMissing { get { return "The widget has no single data source."; } }
        public static string ArgumentOutOfRange { get { return "The value of '{0}' is out of range."; } }
        public static string NoChange { get { return "The value of '{0}' is unchanged."; } }
        public static string InvalidPageSize { get { return "The page size is invalid."; } }
        /// <summary>
        /// Here and in the four expand and drill formats below, {0} is the item as the caller
        /// passes it.
        /// </summary>
        public static string InvalidCollapse_ItemIsntExpanded { get { return "'{0}' cannot be collapsed: it is not expanded."; } }
        public static string InvalidExpand_ItemIsLeaf { get { return "'{0}' cannot be expanded: it is a leaf."; } }
        public static string InvalidDrillDown_ItemIsLeaf { get { return "Cannot drill down from '{0}': it is a leaf."; } }
        public static string InvalidDrillUp_ItemIsRoot { get { return "Cannot drill up from '{0}': it is the root."; } }
        public static string InvalidDrillUp_ParentIsntDrilled { get { return "Cannot drill up from '{0}': its parent is not drilled."; } }
        public static string InvalidActionExecute_NullAction { get { return "The widget '{0}' has no action."; } }
        /// <summary>
        /// {0} is the action here, but in the format above it is the widget, so the two need
        /// different arguments.
        /// </summary>
        public static string InvalidActionExecute_DisabledAction { get { return "The action '{0}' is disabled."; } }
    }
}
