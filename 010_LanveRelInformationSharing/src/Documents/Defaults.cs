/*
 * Constant defaults: selectors sit outside the scope hierarchy, widgets inside it and bound by
 * name, each also with a value for state loaded from serialization.
 */
namespace LanveRel.InformationSharing.Documents
{
    using LanveRel.IntelliAppServices;

    public static class Defaults
    {
        public const bool SelectorIsInScopeHierarchyFromSerialization = false;
        public const bool SelectorIsInScopeHierarchy = false;
        public const bool WidgetIsInScopeHierarchyFromSerialization = true;
        public const bool WidgetIsInScopeHierarchy = true;
        public const ScopeBindings WidgetScopeBindings = ScopeBindings.ByName;
    }
}
