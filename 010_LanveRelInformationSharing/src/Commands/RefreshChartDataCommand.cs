/*
 * Defines the "RefreshChartData" document command with undo support off; it carries no data, and
 * its execute, undo and redo bodies are empty.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
	#region RefreshChartDataCommand

	[CommandSettings("RefreshChartData", true, true)]
	public class RefreshChartDataCommand : DocCommand
	{
		public RefreshChartDataCommand(IContext document) : base(document)
		{
			SupportUndo = false;
		}

		public RefreshChartDataCommand(IContext document, Object[] args) : base(document, args)
		{
			SupportUndo = false;
		}

		public override void ExecutionBody()
		{
		}
		public override void Undo()
		{
		}

		public override void Redo()
		{
		}

		public override Object Clone()
		{
			return new RefreshChartDataCommand(_document);
		}

		#region Data

		/// <summary>
		/// Equals the name given in CommandSettings above.
		/// </summary>
		public const string key = "RefreshChartData";

		#endregion
	}

	#endregion
}
