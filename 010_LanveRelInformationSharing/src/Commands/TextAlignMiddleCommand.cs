using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using System.Drawing;
using Prism.Runtime.Base;


namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// IAESCommand - The command interface.
	/// This object can make references to the application context and hold all the necessary logic for 
	/// performing it's duties.  The only way you can change the document model is thrught these command objects.
	/// The AES framework use the Microsoft 'Command' design pattern.
	/// </summary>
	[CommandSettingsAttribute("TextAlignMiddle", true, true)]
	public class TextAlignMiddleCommand : TextAlignCommand 
	{
        /// <summary>
        /// Registry key for this command; it must match the name in the CommandSettings attribute.
        /// </summary>
        public new const string Key = "TextAlignMiddle";

		public TextAlignMiddleCommand(IContext document) : base(document) 
		{
			// Both constructors set the target alignment, because Clone uses only the one-argument
			// form.
			_newAlignment = TextAlignment.Middle; 
		}

		public TextAlignMiddleCommand(IContext document, object[] args) : base(document,args) 
		{
			_newAlignment = TextAlignment.Middle; 
		}

		/// <summary>
		/// Left empty here, so running this command does not change the document in this class.
		/// </summary>
		public override void ExecutionBody()
		{
		}

		protected override bool evaluateAlignment(ContentAlignment alignment)
		{
            // True for any of the three middle alignments, whatever the horizontal part.
            return alignment.Equals(ContentAlignment.MiddleLeft) || alignment.Equals(ContentAlignment.MiddleCenter) || alignment.Equals(ContentAlignment.MiddleRight);
		}

		public override object Clone()
		{
			// The clone gets only the document; args passed to the original are dropped.
			return new TextAlignMiddleCommand(_document);	
		}
	}

}
