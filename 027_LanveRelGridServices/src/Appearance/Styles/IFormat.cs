/*
 * Minimal format contract: a read-only key, a settable rank and a style.
 */
#region Using directives

#region .NET Framework 4


#endregion

#endregion

namespace LanveRel.GridServices.Appearance.Styles
{
    public interface IFormat
    {
        string Key { get; }
        int Rank { get; set; }

        Style Style { get; set; }
    }
}
