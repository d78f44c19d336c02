/*
 * Completion entry for a placeholder, reported as MemberType.Placeholder and shown with a chart
 * image from this assembly's resources.
 */
using System;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using NQuery.Thunderbird;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions
{
    internal class PlaceholderEntry : EntryBase
    {
        #region Ctr'
        public PlaceholderEntry(String name, IContentProvider description, String preText, String postText)
            : base("@" + name, description, preText, postText)
        {
        }
        #endregion

        public override MemberType Type
        {
            get { return MemberType.Placeholder; }
        }

        /// <summary>
        /// Static and set lazily, so GetImage loads the resource once for all placeholder entries.
        /// </summary>
        private static IImageSourceProvider _image;

        public override IImageSourceProvider Image
        {
            get
            {
                if (_image == null)
                {
                    _image = GetImage("pack://application:,,,/Prism.Applications.Desktop.Common;component/Resources/images/DataFormatting/chart_16.png");
                }
                return _image;
            }
        }
    }
}
