// Stand-in for System.ServiceModel.ServiceHostingEnvironment (System.ServiceModel.Activation): the members
// Mono's copy of the assembly has, kept because this assembly takes its place.
namespace System.ServiceModel
{
	public static class ServiceHostingEnvironment
	{
		public static bool AspNetCompatibilityEnabled { get; internal set; }

		public static void EnsureServiceAvailable(string virtualPath)
		{
		}
	}
}
