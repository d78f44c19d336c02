// Stand-in for WPF's package URIs (WindowsBase, System.IO.Packaging): PackUriHelper, whose first use
// registers the pack: URI scheme, so that pack://application:,,,/... addresses can be made.
namespace System.IO.Packaging
{
    public static class PackUriHelper
    {
        public static readonly string UriSchemePack = "pack";

        static PackUriHelper()
        {
            if (!UriParser.IsKnownScheme(UriSchemePack))
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), UriSchemePack, -1);
        }
    }
}
