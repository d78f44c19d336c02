namespace LanveRel.UALFormulaEditor
{
	using Prism.Runtime.AES.Packages;

	/// <summary>
	/// The AES package of the UAL formula editor assembly; hosts register its assembly
	/// (Assemblies.Register(typeof(UALFormulaEditorPackage).Assembly), 004 DesktopApp) so the
	/// package manager finds the formula editor's views and commands. The formula editor view is
	/// declared here, as 010 opens it by name (EditCalculation: "LanveRel.UALFormulaEditor.FormulaEditorView"),
	/// and so is its new-formula dialog (AddFormulaIntoRepository: "LanveRel.UALFormulaEditor.Dialogs.NewFormulaDialog").
	/// </summary>
	[PrimaryPackage]
	[Name("LanveRel.UALFormulaEditor")]
	[Version("1.0.0")]
	[FloatingViewType(typeof(FormulaEditorView))]
	[FloatingViewType(typeof(Dialogs.NewFormulaDialog))]
	public class UALFormulaEditorPackage : Prism.Runtime.AES.Packages.Package
	{
		public UALFormulaEditorPackage()
		{
		}
	}
}
