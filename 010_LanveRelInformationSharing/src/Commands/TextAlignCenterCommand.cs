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
	[CommandSettingsAttribute("TextAlignCenter", true, true)]
	public class TextAlignCenterCommand : TextAlignCommand 
	{
        /// <summary>
        /// Registry key for this command; it hides the base Key and must match the name in the
        /// CommandSettings attribute.
        /// </summary>
        public new const string Key = "TextAlignCenter";

		public TextAlignCenterCommand(IContext document) : base(document) 
		{
			// Both constructors set the target alignment, because Clone uses only the one-argument
			// form.
			_newAlignment = TextAlignment.Center; 
		}

		public TextAlignCenterCommand(IContext document, object[] args) : base(document,args) 
		{
			_newAlignment = TextAlignment.Center; 
		}


		/// <summary>
		/// True when the current alignment is already horizontally centred, whether top, middle or
		/// bottom, so the UI can show the command as checked.
		/// </summary>
		protected override bool evaluateAlignment(ContentAlignment alignment)
		{
            return alignment.Equals(ContentAlignment.BottomCenter) || alignment.Equals(ContentAlignment.MiddleCenter) ||
                               alignment.Equals(ContentAlignment.TopCenter);
		}

		/// <summary>
		/// The clone gets only the document, so any args passed to the original are not carried
		/// over.
		/// </summary>
		public override object Clone()
		{
			return new TextAlignCenterCommand(_document);	
		}

	}

}
