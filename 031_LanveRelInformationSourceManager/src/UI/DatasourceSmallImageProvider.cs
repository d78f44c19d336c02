/*
 * Picks the small image URI for a data source document. Resolve tests the document against a
 * series of provider checks and returns the icon of the first check that matches, or a generic
 * data source icon if none match. The constructor points the base converter's ConvertHandler at
 * ResolveUri, so the converter and direct calls to Resolve return the same URI.
 */
namespace LanveRel.InformationSourceManager.UI
{
    using System;
    using LanveRel.InformationSourceManager;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.Tools;
    using Prism.Runtime.Base;
    using Prism.Dravovex;

    public class DatasourceSmallImageProvider : GenericConverter<DataSourceDocument, Uri>
    {
        public static DatasourceSmallImageProvider Instance = new DatasourceSmallImageProvider();

        public DatasourceSmallImageProvider() : base(null, null)
        {
            ConvertHandler = this.ResolveUri;
        }

        /// <summary>
        /// Resolve the specified dsd.
        /// </summary>
        /// <param name="dsd">The dsd.</param>
        /// <returns></returns>
        public static Uri Resolve(DataSourceDocument dsd)
        {
            // Unlike the caption provider, a missing document yields null here, not a default
            // icon.
            if (dsd == null)
            {
                return null;
            }

            Uri _uri = null;
            // The checks run in this order, and a later check is never reached once an earlier one
            // matches.
            if (ProvidersService.IsAbacusProvider(dsd))
            {
                // Each path uses the "/Assembly;component/path" resource form, which points at an
                // image embedded in this assembly; the leading slash makes it a relative URI under
                // RelativeOrAbsolute.
                _uri = new Uri("/LanveRel.InformationSourceManager;component/Resources/images/datasource_rennetia_16.png", UriKind.RelativeOrAbsolute);
            }
            else if (ProvidersService.IsAccessProvider(dsd))
            {
                _uri = new Uri("/LanveRel.InformationSourceManager;component/Resources/images/datasource_access_16.png", UriKind.RelativeOrAbsolute);
            }
            else if (ProvidersService.IsExcelProvider(dsd))
            {
                _uri = new Uri("/LanveRel.InformationSourceManager;component/Resources/images/datasource_excel_16.png", UriKind.RelativeOrAbsolute);
            }
            else if (ProvidersService.IsGoogleSpreadsheetProvider(dsd))
            {
                _uri = new Uri("/LanveRel.InformationSourceManager;component/Resources/images/datasource_googlespreadsheets_16.png", UriKind.RelativeOrAbsolute);
            }
            else if (ProvidersService.IsAmazonS3Provider(dsd))
            {
                _uri = new Uri("/LanveRel.InformationSourceManager;component/Resources/images/datasource_s3_16.png", UriKind.RelativeOrAbsolute);
            }
            else
            { 
                // Any provider that none of the checks recognise gets the generic 16-pixel data
                // source image.
                _uri = new Uri("/LanveRel.InformationSourceManager;component/Resources/images/datasource_16.png", UriKind.RelativeOrAbsolute);
            }

            return _uri;
        }

        /// <summary>
        /// Resolves the URI.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns></returns>
        private Uri ResolveUri(GenericConverterArgs<DataSourceDocument> args)
        {
            // The converter argument's Value is passed straight to Resolve, so a null Value also
            // gives a null URI.
            return Resolve(args.Value);
        }
    }
}
