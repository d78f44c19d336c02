using System;
using Prism.Runtime.AES.Documents;

namespace Prism.Runtime.AES
{
	/// <summary>
	/// This enum defines which documents can be created under a given context
	/// </summary>
	[Flags]
	public enum PrismContextType 
	{
		/// <summary>
		/// No context allowed; combines with nothing.
		/// </summary>
		None				= 0,
		/// <summary> Widget can be a root - can be with empty context</summary>
		Empty				= 1,
		/// <summary> Widget can be a child of question</summary>
		Question			= 2,
		/// <summary> Widget can be child of a sheet</summary>
		Sheet				= 4,
		/// <summary>
		/// Equals 7, every context flag set.
		/// </summary>
		All					= Empty | Question | Sheet 
	}


	/// <summary>
	/// This enum defines the environment type
	/// </summary>
	[Flags]
	public enum PrismEnvironmentType
	{
		/// <summary>
		/// Invalid is 8, a flag bit between Office and Diagram, so All includes it.
		/// </summary>
		Invalid				= 8,
		Empty				= 0x0,
		Authoring			= 0x1,
		ReadOnly			= 0x2,
		Office				= 0x4,
		Diagram				= 0x10,
		Service				= 0x20,
		/// <summary>
		/// 0x3F sets every defined bit, including Invalid.
		/// </summary>
		All					= 0x3F
	}

    public enum FloatingFrameType : byte
    {
        /// <summary>
        /// Single frame kind, stored in a byte.
        /// </summary>
        Prism = 0x1
    }

    /// <summary>
    /// Office is 15, the four office hosts combined; All is 63, every host bit.
    /// </summary>
    [Flags]
    public enum HostApplicationType
    {
        /// <summary>
        /// No Host.
        /// </summary>
        None = 0,
        /// <summary>
        /// Excel Host.
        /// </summary>
        Excel = 1,
        /// <summary>
        /// Word Host.
        /// </summary>
        Word = 2, 
        /// <summary>
        /// PowerPoint Host.
        /// </summary>
        PowerPoint = 4,
        /// <summary>
        /// Outlook Host.
        /// </summary>
        Outlook = 8,
        /// <summary>
        /// Office Host.
        /// </summary>
        Office = 15,
        /// <summary>
        /// Desktop Host.
        /// </summary>
        Desktop = 16,
        /// <summary>
        /// Services Host.
        /// </summary>
        Service = 32,
        /// <summary>
        /// All Hosts.
        /// </summary>
        All = 63,
        /// <summary>
        /// IntelliApp hosts: the desktop and the service both run IntelliApps.
        /// </summary>
        Intelli = Desktop | Service
    }

    /// <summary>
    /// Lock states are exclusive values, not flags.
    /// </summary>
    public enum EnvironmentLockState : short
    {
        None = 0,
        FormulaEditorLock = 1
    }
}
