/*
 * Loads a set into a question document for editing. Execute rejects a null Set, stores it, and
 * runs the base command, whose body hands the set to the document's EditSet. The command does not
 * support undo.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
	[CommandSettings("Question.LoadSet", true, true)]
	public class LoadSetCommand : DocCommand
	{
		public const string Key = "Question.LoadSet";
		public LoadSetCommand(IContext document)
			: base(document)
		{
			SupportUndo = false;
		}
		public LoadSetCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = false;
		}

		Libraries.QuestionComposition.Data.Sets.Set _set;
		public void Execute(Libraries.QuestionComposition.Data.Sets.Set s)
		{
			if (s == null)
			{
				throw new NullReferenceException("non null set");
			}
			this._set = s;
			base.Execute();
		}

		/// <summary>
		/// Running without a stored set, for example through the plain base Execute, throws a
		/// NullReferenceException instead of editing.
		/// </summary>
		public override void ExecutionBody()
		{
			if (this._set == null)
			{
				throw new NullReferenceException("Cannot execute command when Set not set!");
			}
			(base.Document as Core.InformationSharing.Documents.QuestionDocument).EditSet(_set);
		}

		#region ICommand Members

		public override object Clone()
		{
			return new LoadSetCommand(this._document);
		}

		#endregion


	}
}
