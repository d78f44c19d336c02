using System;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    /// <summary>
    /// Value types of fields, function parameters and return values. Bit flags: Tools.IsIn matches
    /// by shared bits, Any covers every type and Invalid (no bits) matches none.
    /// </summary>
    [Flags]
    public enum AvailableTypes
    {
        Invalid = 0,
        Int = 1,
        BigInt = 2,
        Float = 4,
        Double = 8,
        Timestamp = 16,
        Time = 32,
        Date = 64,
        Bool = 128,
        String = 256,
        Any = Int | BigInt | Float | Double | Timestamp | Time | Date | Bool | String
    }

    /// <summary>
    /// The ways a field, table or function is shown (list name, tooltip, IntelliPrompt entry, code snippet).
    /// </summary>
    public enum AvailableDisplay
    {
        Name,
        Description,
        ToolTip,
        ToolTipForm,
        IntelliMember,
        IntelliParameter,
        CodeSnippetShort,
        CodeSnippetFull
    }

    /// <summary>
    /// Function groups of the FunctionBank XML (see Tools.GetAvailableFunctionGroup).
    /// </summary>
    public enum AvailableFunctionGroups
    {
        Textual,
        Mathematic,
        DateTime,
        Conditional,
        Misc,
        Web
    }
}
