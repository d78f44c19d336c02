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
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Styles;

namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// Defines the Left text alignment command.
	/// </summary>
    [CommandSettings(Key, true, true)]
    public class TextAlignLeftCommand : TextAlignCommand
    {
		/// <summary>
		/// Defines the command key.
		/// </summary>
		public const string Key = "TextAlignLeft";

		/// <summary>
		/// A constructor that takes an IContext as its initial value.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		public TextAlignLeftCommand(IContext document)
            : base(document)
        {
            // Execute(TextAlignment) overwrites this default.
            _newAlignment = TextAlignment.Left;
        }

		/// <summary>
		/// A constructor that takes an IContext and an undo information as its initial value.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		/// <param name="args">The custom undo information.</param>
		public TextAlignLeftCommand(IContext document, object[] args)
            : base(document, args)
        {
            _newAlignment = TextAlignment.Left;
        }

		#region Overrided Methods

		/// <summary>
		/// Executes the body of the command.
		/// </summary>
        public override void ExecutionBody()
        {
            base.ExecutionBody();
        }

		/// <summary>
		/// Evaluates the newly aligned value for the Alignment flag.
		/// </summary>
		/// <param name="alignment">The text alignment value.</param>
		/// <returns>Returns the left align status of the text.</returns>
		protected override bool evaluateAlignment(ContentAlignment alignment)
        {
            // Only the three left-hand ContentAlignment values turn the Left button on.
            return (alignment.Equals(ContentAlignment.TopLeft)
                || alignment.Equals(ContentAlignment.MiddleLeft)
                || alignment.Equals(ContentAlignment.BottomLeft));
        }

		/// <summary>
		/// Clones the command.
		/// </summary>
		/// <returns>Returns the clone of the command.</returns>
		public override Object Clone()
        {
            // The clone starts with the default Left alignment. Undo and Redo pass the alignment
            // to use explicitly.
            TextAlignLeftCommand docCommand = new TextAlignLeftCommand(_document);
            return docCommand;
        }

		#endregion
	}
}
