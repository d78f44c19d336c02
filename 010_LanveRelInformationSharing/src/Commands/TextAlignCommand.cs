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
	/// Defines the TextAlign command.
	/// </summary>
    [CommandSettings(AbstractKey, true, true)]
    public abstract class TextAlignCommand : CCStateCommand
    {
		#region Tags

		/// <summary>
		/// Defines the command key.
		/// </summary>
		public const string AbstractKey = "TextAlign";

		/// <summary>
		/// Keys for the alignment values in serialized command data; they are written as the
		/// integer value of the enum.
		/// </summary>
		private const string _PrevAlignKey = "Prev";

		private const string _NewAlignKey = "New";

		#endregion

		#region Properties

		/// <summary>
		/// Defines whether the AdjustTextFlag is set to true.
		/// </summary>
		protected bool alignmentFlag = false;

		/// <summary>
		/// Defines the newly aligned text
		/// </summary>
		protected TextAlignment _newAlignment;

		/// <summary>
		/// Defines the previously aligned text
		/// </summary>
		protected TextAlignment _previousAlignment;

		#endregion

		#region Constructors

		/// <summary>
		/// A constructor that takes an IDocument as its initial value.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		public TextAlignCommand(IContext document)
            : base(document)
        {
            // Alignment commands show as toggle buttons in the UI and keep undo, unlike the filter
            // commands.
            SupportUI = true;
            SupportUndo = true;
        }

		/// <summary>
		/// A constructor that takes an IDocument and a custom undo information as it initial value.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		/// <param name="args">The custom undo information.</param>
		public TextAlignCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUI = true;
            SupportUndo = true;
        }
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets and sets the newly evaluated AdjustTextFlag.
		/// </summary>
		public bool AlignmentFlag
        {
            get
            {
                return alignmentFlag;
            }
            set
            {
                alignmentFlag = value;
                // State mirrors the flag so the toggle button shown in the UI follows it.
                State = value;
            }
        }

		/// <summary>
		/// Gets the text alignment value.
		/// </summary>
		public TextAlignment TextAlignment 
		{ 
			get 
			{
				return _newAlignment;
			} 
		}
        
		/// <summary>
		/// Gets the horizontal alignment value.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment 
		{ 
			get 
			{
				return AlignmentManager.GetHorizontalTextAlignment(TextAlignment);
			} 
		}
        
		/// <summary>
		/// Gets the previous horizontal alignment value.
		/// </summary>
		public HorizontalAlignment PrevHorizontalAlignment 
		{ 
			get 
			{
				return AlignmentManager.GetHorizontalTextAlignment(PreviousAlignment);
			} 
		}
		
		/// <summary>
		/// Gets the previous text alignment value.
		/// </summary>
        public TextAlignment PreviousAlignment
        {
            get
            {
                return _previousAlignment;
            }
        }

		/// <summary>
		/// Executes the command by specifying the text alignment value.
		/// </summary>
		/// <param name="alignment">The text alignment value.</param>
		public void Execute(TextAlignment alignment)
        {
            _newAlignment = alignment;
            base.Execute();
        }

		#endregion

		#region Abstract Methods
		/// <summary>
		/// Evaluates the newly aligned value for the Alignment flag.
		/// </summary>
		/// <param name="alignment">The text alignment value.</param>
		/// <returns>Returns the left, right and center align status of the text.</returns>
		protected abstract bool evaluateAlignment(ContentAlignment alignment);

		#endregion

		#region Overrided Methods

		/// <summary>
		/// Executes the body of the command.
		/// </summary>
		public override void ExecutionBody()
        {
            // The previous alignment must be read from the sibling button states before
            // SetAlignment rewrites those states.
            _previousAlignment = GetAlignment();
            // This updates only the Left, Right and Center buttons; the vertical buttons are left
            // as they are.
            SetAlignment(HorizontalAlignment);
			if (Document is ICommandsManagedThemed)
			{
				ICommandsManagedThemed themedDocument = (ICommandsManagedThemed)Document;

				// The themed font definition is updated only when the document has one in context.
				if (themedDocument.ContextedFontDefinition != null)
				{
					themedDocument.ContextedFontDefinition.TextAlign = HorizontalAlignment;
				}
			}
			
        }
		
        #endregion
        #region AlignmentFunctions
		/// <summary>
		/// Sets the alignment of the text.
		/// </summary>
		/// <param name="alignment">The content alignment definition.</param>
		public void SetAlignment(ContentAlignment alignment)
        {
            //Set the alignment of the button
            alignmentFlag = evaluateAlignment(alignment);

            //Get the Alignment for UY.
            TextAlignment uy = AlignmentManager.GetHorizTextAlignment(alignment);
            // The vertical part of the alignment drives the Top, Middle and Bottom buttons, and
            // the horizontal part drives Left, Right and Center.
            TextAlignment ux = AlignmentManager.GetVerticalTextAlignment(alignment);

            //Top
            if (Document.ContextCommands.ContainsKey("TextAlignTop"))
            {
                (Document.ContextCommands["TextAlignTop"] as TextAlignCommand).AlignmentFlag = ux.Equals(TextAlignment.Top);
            }

            //Middle
            if (Document.ContextCommands.ContainsKey("TextAlignMiddle"))
            {
                (Document.ContextCommands["TextAlignMiddle"] as TextAlignCommand).AlignmentFlag = ux.Equals(TextAlignment.Middle);
            }

            //Bottom
            if (Document.ContextCommands.ContainsKey("TextAlignBottom"))
            {
                (Document.ContextCommands["TextAlignBottom"] as TextAlignCommand).AlignmentFlag = ux.Equals(TextAlignment.Bottom);
            }

            //Right
            if (Document.ContextCommands.ContainsKey("TextAlignRight"))
            {
                (Document.ContextCommands["TextAlignRight"] as TextAlignCommand).AlignmentFlag = uy.Equals(TextAlignment.Right);
            }

            //Left
            if (Document.ContextCommands.ContainsKey("TextAlignLeft"))
            {
                (Document.ContextCommands["TextAlignLeft"] as TextAlignCommand).AlignmentFlag = uy.Equals(TextAlignment.Left);
            }

            //Center
            if (Document.ContextCommands.ContainsKey("TextAlignCenter"))
            {
                (Document.ContextCommands["TextAlignCenter"] as TextAlignCommand).AlignmentFlag = uy.Equals(TextAlignment.Center);
            }
        }

		/// <summary>
		/// Sets the horizontal text alignment value.
		/// </summary>
		/// <param name="hAlign">The specified horizontal text alignment value.</param>
		public void SetAlignment(HorizontalAlignment hAlign)
        {
            //Right
            if (Document.ContextCommands.ContainsKey("TextAlignRight"))
            {
                (Document.ContextCommands["TextAlignRight"] as TextAlignCommand).AlignmentFlag = (hAlign == HorizontalAlignment.Right);
            }

            //Left
            if (Document.ContextCommands.ContainsKey("TextAlignLeft"))
            {
                (Document.ContextCommands["TextAlignLeft"] as TextAlignCommand).AlignmentFlag = (hAlign == HorizontalAlignment.Left);
            }

            //Center
            if (Document.ContextCommands.ContainsKey("TextAlignCenter"))
            {
                (Document.ContextCommands["TextAlignCenter"] as TextAlignCommand).AlignmentFlag = (hAlign == HorizontalAlignment.Center);
            }
        }

		/// <summary>
		/// Gets the text alignment value.
		/// </summary>
		/// <returns>Returns the text alignment value.</returns>
		public TextAlignment GetAlignment()
        {
            // Button states are combined as flags, so the result can hold one vertical and one
            // horizontal alignment together.
            TextAlignment result = TextAlignment.None;

            //Top
            if (Document.ContextCommands.ContainsKey("TextAlignTop") && (Document.ContextCommands["TextAlignTop"] as TextAlignCommand).State)
            {
                result |= TextAlignment.Top;
            }

            //Middle
            if (Document.ContextCommands.ContainsKey("TextAlignMiddle") && (Document.ContextCommands["TextAlignMiddle"] as TextAlignCommand).State)
            {
                result |= TextAlignment.Middle;
            }

            //Bottom
            if (Document.ContextCommands.ContainsKey("TextAlignBottom") && (Document.ContextCommands["TextAlignBottom"] as TextAlignCommand).State)
            {
                result |= TextAlignment.Bottom;
            }
            //Right
            if (Document.ContextCommands.ContainsKey("TextAlignRight") && (Document.ContextCommands["TextAlignRight"] as TextAlignCommand).State)
            {
                // During a normal run this command's own button state is not counted, because it
                // may already show the new state. During undo it is counted.
                if (!(this is TextAlignRightCommand) || UndoRedoState.Equals(Runtime.AES.Commands.UndoRedoState.Undo))
                {
                    result |= TextAlignment.Right;
                }
            }

            //Left
            if (Document.ContextCommands.ContainsKey("TextAlignLeft") && (Document.ContextCommands["TextAlignLeft"] as TextAlignCommand).State)
            {
                if (!(this is TextAlignLeftCommand) || UndoRedoState.Equals(Runtime.AES.Commands.UndoRedoState.Undo))
                {
                    result |= TextAlignment.Left;
                }
            }

            //Center
            if (Document.ContextCommands.ContainsKey("TextAlignCenter") && (Document.ContextCommands["TextAlignCenter"] as TextAlignCommand).State)
            {
                if (!(this is TextAlignCenterCommand) || UndoRedoState.Equals(Runtime.AES.Commands.UndoRedoState.Undo))
                {
                    result |= TextAlignment.Center;
                }
            }
            return result;
        }
        #endregion
        #region UndoRedo

		/// <summary>
		/// Undoes the command.
		/// </summary>
        public override void Undo()
        {
            // Undo runs a clone with undo turned off, so reversing the change does not add another
            // entry to the undo history.
            TextAlignCommand cmd = this.Clone() as TextAlignCommand;
            cmd.AlignmentFlag = !alignmentFlag;
            cmd.SupportUndo = false;
            cmd.CustomContext = CustomContext;
            cmd.CommandParameter = this.CommandParameter;
            cmd.UndoRedoState = Runtime.AES.Commands.UndoRedoState.Undo;
            cmd.Execute(_previousAlignment);
        }

		/// <summary>
		/// Redoes the command.
		/// </summary>
        public override void Redo()
        {
            TextAlignCommand cmd = this.Clone() as TextAlignCommand;
            // Sets the field directly rather than the property, so State is not changed here,
            // unlike in Undo.
            cmd.alignmentFlag = !alignmentFlag;
            cmd.SupportUndo = false;
            cmd.CustomContext = CustomContext;
            cmd.CommandParameter = this.CommandParameter;
            cmd.UndoRedoState = Runtime.AES.Commands.UndoRedoState.Redo;
            cmd.Execute(_newAlignment);
        }
        #endregion

		#region ICommandSerializer implementation

		/// <summary>
		/// Serialize specific command data.
		/// </summary>
		/// <param name="cmdata">The serialized command data.</param>
		protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            base.SerializeCommandData(cmdata);
            cmdata.Add(_PrevAlignKey, ((int)_previousAlignment).ToString());
            cmdata.Add(_NewAlignKey, ((int)_newAlignment).ToString());
        }

		/// <summary>
		/// Deserialize specific command data.
		/// </summary>
		/// <param name="cmdata">The deserialized command data.</param>
		protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            base.DeserializeCommandData(cmdata);
            // Throws if either key is missing or holds something that is not an integer, so both
            // must have been written by SerializeCommandData.
            _previousAlignment = (TextAlignment)int.Parse(cmdata[_PrevAlignKey]);
            _newAlignment = (TextAlignment)int.Parse(cmdata[_NewAlignKey]);
        }
		#endregion
	}
}
