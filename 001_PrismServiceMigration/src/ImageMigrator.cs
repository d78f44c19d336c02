/*
 * Turns a desktop image widget into a service image widget by setting the image widget type and
 * copying the image type and hash code.
 */
using System;
using System.Dynamic;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common;

namespace Prism.Service.Migration
{
    public class ImageMigrator : WidgetMigratorBase<LanveRel.InformationSharing.Documents.ImageDocument, Prism.Service.ImgDocument>
    {

        protected override void ConvertStyle(ImageDocument desktopWidget, ImgDocument serviceWidget)
        {
			// Image
			serviceWidget.Type = "formatting/image";
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.Formatting_Image;
            
            // Only the type and hash code are copied, not the image bytes.
            serviceWidget.ImageType = desktopWidget.ImageType;
            serviceWidget.ImageHashCode = desktopWidget.ImageHashCode;
        }
    }
}
