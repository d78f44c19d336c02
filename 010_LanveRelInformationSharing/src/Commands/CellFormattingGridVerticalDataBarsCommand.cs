using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using LanveRel.GridServices;
using Prism.Runtime.Base;
using System.Windows.Forms;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// IAESCommand - The command interface.
	/// This object can make references to the application context and hold all the necessary logic for 
	/// performing it's duties.  The only way you can change the document model is thrught these command objects.
	/// The AES framework use the Microsoft 'Command' design pattern.
	/// </summary>
	[CommandSettingsAttribute("CellFormattingGridVerticalDataBars", true, true)]
	public class CellFormattingGridVerticalDataBarsCommand : DocCommand
	{
		/// <summary>
		/// Holds the toggle state shown for the data-bar button. Clone does not copy it, so undo
		/// and redo copies start out false.
		/// </summary>
		protected bool state = false;
		
		public CellFormattingGridVerticalDataBarsCommand(IContext document) : base(document) 
		{
			this.SupportUndo = true;
		}

		public CellFormattingGridVerticalDataBarsCommand(IContext document, object[] args) : base(document, args)
		{
			this.SupportUndo = true;
		}

		public override void ExecutionBody() // the commands operations for this command
		{
			
		}

        /// <summary>
        /// Runs a fresh clone marked as Undo with undo support off. This way the reversal is not
        /// itself recorded as a new undoable step.
        /// </summary>
        public override void Undo()
        {
            CellFormattingGridVerticalDataBarsCommand memcmdundo = this.Clone() as CellFormattingGridVerticalDataBarsCommand;
            memcmdundo.SupportUndo = false;
            memcmdundo.UndoRedoState = UndoRedoState.Undo;
			memcmdundo.Execute();
        }

        /// <summary>
        /// Same as Undo but marked as Redo. SupportUndo is turned off before Execute so the redo
        /// does not push another history entry.
        /// </summary>
        public override void Redo()
        {
            CellFormattingGridVerticalDataBarsCommand memcmdredo = this.Clone() as CellFormattingGridVerticalDataBarsCommand;
            memcmdredo.UndoRedoState = UndoRedoState.Redo;
            memcmdredo.SupportUndo = false;
			memcmdredo.Execute();
        }

		public bool State 
		{
			get{ return state; }
			set{ state = value; }
		}

		/// <summary>
		/// Built from the document alone: state, args and undo mode are not copied.
		/// </summary>
		public override object Clone()
		{
            return new CellFormattingGridVerticalDataBarsCommand(_document);	
		}



	}

}
