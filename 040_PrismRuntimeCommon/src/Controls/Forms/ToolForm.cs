using System;
using Prism.Runtime.Common.Drawing;

namespace Prism.Runtime.Common.Controls.Forms
{
    /// <summary>
    /// A plain form without a caption or border.
    /// The form is normally used for tooltip popups.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ToolForm: TopLevelFormPrism
    {
        /// <summary>
        /// Creates a tool form.
        /// </summary>
        public ToolForm()
            : base(new PrismToolFrame())
        { }

        /// <summary>
        /// Creates a tool form.
        /// </summary>
        /// <param name="host">Handle of the host of the form.</param>
        public ToolForm(IntPtr host)
            : this()
        {
            // Stored for subclasses; this class does not read it.
            this.oHostHandle = host;
            this.Font = DrawingConstants.DefaultWinformsFont;
        }
    }
}
