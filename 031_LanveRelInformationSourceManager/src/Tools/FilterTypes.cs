using System;
using Prism.Runtime.AES;
using Prism.Libraries.QuestionComposition;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data;
using IO = System.IO;
using LanveRel.InformationSourceManager.UI;

namespace LanveRel.InformationSourceManager.Tools
{
    /// <summary>
    /// Flags in a byte; filters combine, for example ByLabel | ByValue = 0x06.
    /// </summary>
    [Flags]
    public enum FilterTypes : byte { None = 0, ByMeasure = 0x01, ByLabel = 0x02, ByValue = 0x04, ByAttribute = 0x08,
        // Other names callers use: a measure value, the member's own value and its name.
        NumericValue = ByMeasure, ElementNumericValue = ByValue, ElementName = ByLabel, Label = ByLabel }
}
