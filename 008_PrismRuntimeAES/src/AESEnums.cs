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
		All					= Empty | Question | Sheet,
		// Other names callers use: the widgets view works on a sheet's widgets, the data view on
		// the data of a question or a sheet's widgets.
		ManageSingleFile = Sheet,
		Datasource = Question | Sheet,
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
		// the Studio model (016) opens, refreshes and edits dashboards in a hidden window whose main view
		// builds the widgets' views and menus as the author's does
		PSMStudio = Authoring, App = PSMStudio,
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
        // Other names the views use for the one frame kind; the desktop's ViewHandler builds it
        // for a view whose kind is Tool.
        Framed = Prism, System = Prism, TITLED_FLOATING_VIEW = Prism, Dialog = Prism, Form = Prism,
        FixedSize = Prism, FrameWithShadow = Prism, Normal = Prism, TopLeft = Prism,
        NoToolbarsAndStatusBar = Prism, Tool = Prism, BorderlessScreen = Prism, ApplicationModal = Prism,
        FixedSizeDialog = Prism, IMPLICIT = Prism, Medium = Prism, Modal = Prism, ModalFloatingForm = Prism,
        Positive = Prism, SidePanel = Prism, FrameBorderOnly = Prism, ModalCustomize = Prism,
        Rectangular = Prism, PlainStyle = Prism, Secondary = Prism, SIZEABLE = Prism, MINIMIZED = Prism,
        ACRYLIC = Prism, ACRYLIC_TOOL = Prism, PostableTool = Prism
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
        Intelli = Desktop | Service,
        /// <summary>The WPF desktop programs (the RenneTia manager, the server console's WPF window).</summary>
        Wpf = Desktop,
        WpfManagement = Desktop,
        RenneTiaManager = Wpf | WpfManagement,
        Office2007 = Office, Office2010 = Office, Office2013 = Office,
        StandaloneApp = Desktop, Unknown = None,
        // Other names callers use.
        /// <summary>The dashboard service, which runs without windows.</summary>
        Headless = Service,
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
        // Other names callers use; the formula editor locks the environment while a formula is edited.
        Editor = FormulaEditorLock,
        Unlocked = None,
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
