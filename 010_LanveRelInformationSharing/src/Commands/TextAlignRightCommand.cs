using System;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;

using Prism.Runtime.Common;
using Prism.Runtime 
    .Common.Serialization;
using Prism.Runtime.Common.Styles;

namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// Defines the Right text alignment command.
	/// </summary>
    [CommandSettings(Key, true, true)]
    public class TextAlignRightCommand : TextAlignCommand
    {
		/// <summary>
		/// Defines the command key.
		/// </summary>
		public const string Key = "TextAlignRight";

		/// <summary>
		/// A constructor that takes an IContext as its initial value.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		public TextAlignRightCommand(IContext document)
            : base(document)
        {
            // These repeat what the base constructor already sets.
            SupportUndo = true;
            SupportUI = true;
            _newAlignment = TextAlignment.Right;
        }

		/// <summary>
		/// A constructor that takes an IContext and an undo information as its initial value.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		/// <param name="args">The custom undo information.</param>
		public TextAlignRightCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = true;
            SupportUI = true;
            _newAlignment = TextAlignment.Right;
        }
		
		/// <summary>
		/// Evaluates the newly aligned value for the Alignment flag.
		/// </summary>
		/// <param name="alignment">The text alignment value.</param>
		/// <returns>Returns the right align status of the text.</returns>
		protected override bool evaluateAlignment(ContentAlignment alignment)
        {
            // Only the three right-hand ContentAlignment values turn the Right button on.
            return (alignment.Equals(ContentAlignment.TopRight)
                || alignment.Equals(ContentAlignment.MiddleRight)
                || alignment.Equals(ContentAlignment.BottomRight));
        }

		/// <summary>
		/// Clones the command.
		/// </summary>
		/// <returns>Returns the clone of the command.</returns>
		public override Object Clone()
        {
            // The clone starts with the default Right alignment. Undo and Redo pass the alignment
            // to use explicitly.
            TextAlignRightCommand docCommand = new TextAlignRightCommand(_document);
            return docCommand;
        }
    }
}
