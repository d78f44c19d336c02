using System;

using Prism.Libraries.QuestionComposition.Data.Expressions;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;

using LanveRel.InformationSharing.Documents.Slicers;

namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// Adds an AND operator (criteria group) to a filter document; the counterpart of
	/// RemoveGroupCommand. The filter editors run it with the new group, and the slicer view reads
	/// Index and AndOperator afterwards to show the group at its place.
	/// </summary>
	[CommandSettings(Key, true, true)]
	public class InsertGroupCommand : DocCommand
	{
		/// <summary>
		/// Defines the command key.
		/// </summary>
		public const string Key = "Filter_InsertGroup";

		private AndOperator oAndOp;
		private int oIndex;

		public InsertGroupCommand(IContext document)
			: base(document)
		{
			TypeErrorException.CheckType<FilterDocument>(document);
			SupportUndo = false;
		}

		public InsertGroupCommand(IContext document, object[] args)
			: base(document, args)
		{
			TypeErrorException.CheckType<FilterDocument>(document);
			SupportUndo = false;
		}

		/// <summary>
		/// Executes the command with the group to add; it goes after the existing groups.
		/// </summary>
		public void Execute(AndOperator andOp)
		{
			oAndOp = andOp;
			base.Execute();
		}

		public override void ExecutionBody()
		{
			FilterDocument fDoc = Document as FilterDocument;
			oIndex = fDoc.Parameter.Value.Count;
			fDoc.InsertAndOperator(oIndex, oAndOp, null);
		}

		/// <summary>
		/// Gets the position of the added group in the filter's value.
		/// </summary>
		public int Index
		{
			get { return oIndex; }
		}

		/// <summary>
		/// Gets the added group.
		/// </summary>
		public AndOperator AndOperator
		{
			get { return oAndOp; }
		}

		public override object Clone()
		{
			return new InsertGroupCommand(_document);
		}
	}
}
