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
        SelfAffecting = 4
    }
}
