/// IQAble.cs, a Quality Assurance capability for all Prism UI Controls.
using System;
using System.Collections.Generic;

namespace LanveRel.InformationSharing.Common.QA
{
    /// <summary>
    /// Exposes named attributes of a control for quality-assurance tooling.
    /// </summary>
    public interface IQAble
    {
        Dictionary<string, Object> Attributes { get; }
    }
}
