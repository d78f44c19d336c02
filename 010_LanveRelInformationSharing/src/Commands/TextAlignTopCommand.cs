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
	[CommandSettingsAttribute("TextAlignTop", true, true)]
	public class TextAlignTopCommand : TextAlignCommand 
	{
        /// <summary>
        /// Registry key for this command; it must match the name in the CommandSettings attribute.
        /// </summary>
        public new const string Key = "TextAlignTop";

		public TextAlignTopCommand(IContext document) : base(document) 
		{
			// Both constructors set the target alignment, because Clone uses only the one-argument
			// form.
			_newAlignment = TextAlignment.Top; 
		}

		public TextAlignTopCommand(IContext document, object[] args) : base(document,args) 
		{
			_newAlignment = TextAlignment.Top; 
		}

		/// <summary>
		/// Left empty here, so running this command does not change the document in this class.
		/// </summary>
		public override void ExecutionBody()
		{
		}

		/// <summary>
		/// True for any of the three top alignments, whatever the horizontal part.
		/// </summary>
		protected override bool evaluateAlignment(ContentAlignment alignment)
		{
            return alignment.Equals(ContentAlignment.TopLeft) || alignment.Equals(ContentAlignment.TopCenter) || alignment.Equals(ContentAlignment.TopRight);
		}

		public override object Clone()
		{
			// The clone gets only the document; args passed to the original are dropped.
			return new TextAlignTopCommand(_document);	
		}

	}

}
