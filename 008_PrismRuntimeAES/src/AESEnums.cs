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
		/// <summary> View for managing a single file's widgets</summary>
		ManageSingleFile	= 8,
		/// <summary>
		/// Equals 7, every context flag set.
		/// </summary>
		All					= Empty | Question | Sheet,
		// Other names callers use.
		Datasource = 16,
		_None = None

 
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
		All					= 0x3F,
		// Names callers use for the same values. The desktop program makes Author and Viewer
		// environments: names for both its windows take both bits, names for what only its author
		// window offers take Authoring, names for what only its viewer offers take ReadOnly.
		ALL = All, Any = All, Application = All, FullEnvironment = All, Dev = All, DEV = Dev,
		Author = Authoring, Viewer = ReadOnly,
		Desktop = Authoring | ReadOnly, PrismDesktop = Desktop, Client = Desktop, Standalone = Desktop, Studio = Desktop,
		Prism = Desktop, Workspace = Desktop, Taskpane = Desktop, QC = Desktop, AnalyticalView = Desktop,
		Presentation = Desktop, Presenter = Presentation,
		Designer = Authoring, PrismDesigner = Designer, Browser = Authoring, Analysis = Authoring,
		InstrumentCreation = Authoring, AuthoringHosting = Authoring, Production = Authoring,
		UserFront = Authoring, PrismDocument = Authoring, NewFile = Authoring, PowerGrid = Authoring,
		// the Studio model (016) opens and refreshes dashboards without a window, as the service does
		PSMStudio = Service, App = PSMStudio,
		OfficeAddinCentric = Office | Authoring,
		PowerBuilder = ReadOnly, IntelliApp = ReadOnly, IsApp = IntelliApp, WebPresenter = ReadOnly,
		Visualization = ReadOnly, Viz = Visualization, Dataviz = Visualization, VisualizationChild = Visualization,
		Server = Service, UserDefinedType = Service,
		Abacus = Diagram, DBF = Diagram, Headless = Diagram,
		FilterDump = Invalid, Cancel = Invalid, N_FailedToStart = Invalid, None = Invalid,
		Unknown = Invalid, MonitorClient = Invalid, Oxygen = Invalid
	}

    public enum FloatingFrameType : byte
    {
        /// <summary>
        /// Single frame kind, stored in a byte.
        /// </summary>
        Prism = 0x1,
        Framed = 0x2,
        System = 0x3,
        TITLED_FLOATING_VIEW = 0x4,
        Dialog = 0x5,
        // Other names callers use.
        Form = 6,
        FixedSize = 7,
        FrameWithShadow = 8,
        Normal = 9,
        TopLeft = 10,
        NoToolbarsAndStatusBar = 11,
        Tool = 12,
        BorderlessScreen = 13,
        ApplicationModal = 14,
        FixedSizeDialog = 15,
        IMPLICIT = 16,
        Medium = 17,
        Modal = 18,
        ModalFloatingForm = 19,
        Positive = 20,
        SidePanel = 21,
        FrameBorderOnly = 22,
        ModalCustomize = 23,
        Rectangular = 24,
        PlainStyle = 25,
        Secondary = 26,
        SIZEABLE = 27,
        MINIMIZED = 28,
        ACRYLIC = 29,
        ACRYLIC_TOOL = 30,
        PostableTool = 31

    }

    /// <summary>
    /// Office is 15, the four office hosts combined; All sets every host bit.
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
        All = 0x7FFFFFFF,
        /// <summary>
        /// IntelliApp hosts: the desktop and the service both run IntelliApps.
        /// </summary>
        Intelli = Desktop | Service,
        /// <summary>WPF application host.</summary>
        Wpf = 64,
        /// <summary>WPF server-console (management) host.</summary>
        WpfManagement = 128,
        /// <summary>Print grid host.</summary>
        PrintGrid = 256,
        /// <summary>The RenneTia manager program runs in both WPF hosts.</summary>
        RenneTiaManager = Wpf | WpfManagement,
        Office2007 = Office, Office2010 = Office, Office2013 = Office,
        StandaloneApp = Desktop, Unknown = None,
        // Other names callers use.
        AppManager = 0x200,
        TestHost = 0x400,
        DataExplorerV2 = 0x800,
        EQWinterms = 0x1000,
        Headless = 0x2000,
        Portal = 0x4000,
        WinForms = 0x8000,
        IntelliAPP = Desktop,
        Studio = Desktop,
        BISTUDIO = Desktop,
        BIVIEWER = Desktop,
        INFOSUITE = Desktop,
        BISERVER = Service,
        CLOUD = Service,
        DISOLVESLICK = Wpf

    }

    /// <summary>
    /// Lock states are exclusive values, not flags.
    /// </summary>
    public enum EnvironmentLockState : short
    {
        None = 0,
        FormulaEditorLock = 1,
        // Other names callers use.
        Editor = 2,
        Unlocked = None,
        // locked by the formula editor while a formula is edited
        Locked = FormulaEditorLock

    }

    /// <summary>
    /// The environment kinds a command checks on Environment.Type, as bits of PrismEnvironmentType:
    /// Page is the environment of a dashboard document and its pages.
    /// </summary>
    public enum ExecutionEnvironmentType
    {
        Page = PrismEnvironmentType.PrismDocument
    }
}
