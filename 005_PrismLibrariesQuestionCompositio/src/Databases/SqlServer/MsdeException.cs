/*
 * Plain exception subclass with an optional message and no added state.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer
{
	public class MsdeException : Exception
	{
		public MsdeException() : base() {}
		public MsdeException(string message) : base(message) {}
	}
}
