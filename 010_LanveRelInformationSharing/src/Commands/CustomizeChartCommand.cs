/*
 * Defines the "CustomizeChart" document command with undo support off; it carries no data, and its
 * execute, undo and redo bodies are empty.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
	#region CustomizeChartCommand

	[CommandSettings("CustomizeChart", true, true)]
	public class CustomizeChartCommand : DocCommand
	{
		public CustomizeChartCommand(IContext document) : base(document)
		{
			SupportUndo = false;
		}

		public CustomizeChartCommand(IContext document, Object[] args) : base(document, args)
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
			return new CustomizeChartCommand(_document);
		}

		#region Data

		/// <summary>
		/// Matches the name in CommandSettings above, so the two must be kept equal.
		/// </summary>
		public const string key = "CustomizeChart";

        #endregion
    }

	#endregion
}
