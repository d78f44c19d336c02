namespace LanveRel.Visualization.Canvas.AES
{
	/// <summary>
	/// The AES package of the visualization assembly; hosts register its assembly
	/// (Assemblies.Register(typeof(VisualizationPackage).Assembly)) so its types are found.
	/// </summary>
	public class VisualizationPackage : Prism.Runtime.AES.Packages.Package
	{
		public VisualizationPackage()
		{
		}
	}
}
