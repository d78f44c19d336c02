namespace Prism.Runtime.Base
{
	/// <summary>
	/// Kind of the running application, given to AppStatics.Setup. The lower-case name picks the
	/// Brand_&lt;name&gt; product string and is written as "app" into log entries.
	/// </summary>
	public enum AppType
	{
		None,
		Viewer,
		ActiveX,
		Cube,
		Studio,
		Shell,
		Server,
		PrismServer,
		Service
	}
}
