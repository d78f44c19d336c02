/*
 * Completion entry for a function: it passes its name, description and pre and post text unchanged
 * to EntryBase, reports MemberType.Function, and shows the common method image.
 */
using System;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using NQuery.Thunderbird;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions
{
    internal class FunctionEntry : EntryBase
    {
        #region Ctr'
        public FunctionEntry(String name, IContentProvider description, String preText, String postText)
            : base(name, description, preText, postText)
        {
        }
        #endregion

        public override MemberType Type
        {
            get { return MemberType.Function; }
        }

        /// <summary>
        /// Static, so one image provider is created on first use and shared by every FunctionEntry.
        /// </summary>
        private static IImageSourceProvider _image;

        public override IImageSourceProvider Image
        {
            get
            {
                if (_image == null)
                {
                    _image = new CommonImageSourceProvider(CommonImage.Method);
                }
                return _image;
            }
        }
    }
}
