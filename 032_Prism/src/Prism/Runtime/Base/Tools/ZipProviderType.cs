/*
 * Compression choice: none, or one of two GZip providers.
 */
namespace Prism.Runtime.Base.Tools
{
	public enum ZipProviderType
	{
		NONE,
		DOTNET_GZIP,
		XCEED_GZIP
	}
}
