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
        Global = 8,
        Static = 16,
        Shared = 32,
        ByName = 64,
        Question = 128,
        WithinScope = 256,
        WidgetWorkflow = 512,
        IntelliScopeBinding = 1024
    }
}
