using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// One step of a custom build (ProcessType.CustomProcess): what to do with which element.
    /// </summary>
    [DataContract]
    public class CustomProcessInstruction
    {
        [DataMember] public CustomProcessInstructionType InstructionType { get; set; }
        [DataMember] public CustomProcessElementType ElementType { get; set; }
        /// <summary>The parts of the element's name, e.g. Table -> the table name.</summary>
        [DataMember] public Dictionary<CustomProcessElementNameParameters, string> ElementNameParameters { get; set; }
    }

    /// <summary>How a custom build treats an element: rebuilt fully or with rows appended.</summary>
    [DataContract]
    public enum CustomProcessInstructionType
    {
        [EnumMember] Full,
        [EnumMember] Accumulative
    }

    [DataContract]
    public enum CustomProcessElementType
    {
        [EnumMember] Table
    }

    [DataContract]
    public enum CustomProcessElementNameParameters
    {
        [EnumMember] Table
    }
}
