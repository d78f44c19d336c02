using System.IO;
using System.IO.Compression;

namespace Prism.Runtime.Base.Tools
{
	/// <summary>
	/// Wraps streams with the .NET GZip compression (ZipProviderType.DOTNET_GZIP). Disposing the
	/// returned stream also closes the wrapped one.
	/// </summary>
	public static class ZipProvider
	{
		public static Stream GenerateStreamForWrite(Stream stream)
		{
			return new GZipStream(stream, CompressionMode.Compress);
		}

		public static Stream GenerateStreamForRead(Stream stream)
		{
			return new GZipStream(stream, CompressionMode.Decompress);
		}
	}
}
