using System;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Carries the Flags attribute, yet AffectsScope equals OneWay | TwoWay.
    /// </summary>
    [Flags]
    public enum ScopeBindings
    {
        None = 0,
        OneWay = 1,
        TwoWay = 2,
        AffectsScope = 3,
        SelfAffecting = 4,
        // A widget type's default binding: the selection drives the scope one way, as
        // SelectionPanelBase and the Affects menu default to.
        Global = OneWay,
        Static = OneWay,
        Shared = OneWay,
        ByName = OneWay,
        Question = OneWay,
        WithinScope = OneWay,
        WidgetWorkflow = OneWay,
        IntelliScopeBinding = OneWay,
        // Refresh modes of a widget bound to the scope (004 scope view): synchronized or not.
        AutoRefresh = TwoWay,
        ManualRefresh = OneWay,
        // A chart's data selection may change the filters it drives (010 ChartDataSelection).
        AllowChangedFilters = OneWay,
        AllowEnteredFilters = TwoWay
    }
}
