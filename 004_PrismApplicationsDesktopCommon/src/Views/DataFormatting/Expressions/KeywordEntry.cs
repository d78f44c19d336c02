/*
 * Completion entry for a keyword: the name, description and pre and post text go unchanged to
 * EntryBase, the type is MemberType.Keyword, and the image is the common keyword image.
 */
using System;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using NQuery.Thunderbird;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions
{
    internal class KeywordEntry : EntryBase
    {
        #region Ctr'
        public KeywordEntry(String name, IContentProvider description, String preText, String postText)
            : base(name, description, preText, postText)
        {
        }
        #endregion

        public override MemberType Type
        {
            get { return MemberType.Keyword; }
        }

        /// <summary>
        /// Static and created lazily on first read, so all KeywordEntry instances share one
        /// provider.
        /// </summary>
        private static IImageSourceProvider _image;

        public override IImageSourceProvider Image
        {
            get
            {
                if (_image == null)
                {
                    _image = new CommonImageSourceProvider(CommonImage.Keyword);
                }
                return _image;
            }
        }
    }
}
