namespace LanveRel.UALFormulaEditor
{
	/// <summary>
	/// The AES package of the UAL formula editor assembly; hosts register its assembly
	/// (Assemblies.Register(typeof(UALFormulaEditorPackage).Assembly), 004 DesktopApp) so the
	/// package manager finds the formula editor's views and commands.
	/// </summary>
	public class UALFormulaEditorPackage : Prism.Runtime.AES.Packages.Package
	{
		public UALFormulaEditorPackage()
		{
		}
	}
}
