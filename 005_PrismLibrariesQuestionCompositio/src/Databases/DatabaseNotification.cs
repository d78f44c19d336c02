/*
 * Carries a message about a running database operation, built by OperationInProgress from item
 * counts, plus a cancel handle that internal code can attach. The constructor is private and its
 * only shown caller passes Passive.
 */
using System;

using System.Threading;

namespace Prism.Libraries.QuestionComposition.Databases
{
	public class DatabaseNotification
	{
		private DatabaseNotificationType type;
		private string message;
		private int progressStart;
		private int progressPosition;
		private EventWaitHandle evCancel;


		/// <summary>
		/// Progress can be determined by currentItemCount/totalItemCount.
		/// </summary>
		internal static DatabaseNotification OperationInProgress(DateTime time, string operationName, string itemName, int currentItemCount, int totalItemCount)
		{
			string message;
			// Example: Inserting with rows, 25 and 200 gives "Inserting 200 rows (12%)", because
			// integer division truncates 12.5. A negative current count or a total below 1 selects
			// the shorter forms below.
			if (currentItemCount > -1 && totalItemCount > 0)
				message = operationName + " " + totalItemCount.ToString() + " " + itemName + " (" + (currentItemCount * 100 / totalItemCount) + "%)";
			else if (currentItemCount > -1)
				message = operationName + " (" + currentItemCount.ToString() + " " + itemName + " completed)";
			else if (totalItemCount > 0)
				message = operationName + " " + totalItemCount.ToString() + " " + itemName + ".";
			else
				message = operationName + " " + itemName + ".";

			return new DatabaseNotification(DatabaseNotificationType.Passive, message);
		}


		private DatabaseNotification(DatabaseNotificationType type, string message)
		{
			this.type = type;
			this.message = message;

			this.progressStart = progressStart;
			this.progressPosition = progressPosition;
		}

		public DatabaseNotificationType Type
		{
			get { return type; }
		}

		public string Message
		{
			get { return message; }
		}

		public EventWaitHandle CancelFlag
		{
			get { return evCancel; }
			internal set { evCancel = value; }
		}

		public int ProgressStart
		{
			get { return progressStart; }
		}

		public int ProgressPosition
		{
			get { return progressPosition; }
		}
	}
}
