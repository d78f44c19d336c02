/*
 * Holds a fixed list of command names together with a document DID or a view type's full name;
 * each constructor sets only one of the two, and the other stays null. The names array is copied
 * when the listener is built and again on each GetCommandNames call, so callers cannot change the
 * stored list.
 */
using System;

namespace Prism.Runtime.AES.Commands
{
	public class CommandsListener : ICommandsListener
	{
		protected string[] commandNames;
		protected string docDID;
		protected string viewType;

		public CommandsListener(string docDID, string[] cmdNames)
		{
			commandNames = new string[cmdNames.Length];
			cmdNames.CopyTo(commandNames,0);

			this.docDID = docDID;
		}

		public CommandsListener(Type viewType, string[] cmdNames)
		{
			commandNames = new string[cmdNames.Length];
			cmdNames.CopyTo(commandNames,0);

			this.viewType = viewType.FullName;
		}

		public string DocumentDID{get{return docDID;}}
		public string ViewType{get{return viewType;}}

		public string[] GetCommandNames()
		{
			string[] c = new string[commandNames.Length];
			commandNames.CopyTo(c,0);
			return c;
		}
	}
}
