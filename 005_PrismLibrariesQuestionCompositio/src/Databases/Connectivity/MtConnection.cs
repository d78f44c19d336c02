using System;
using System.Data;
using System.Threading;

namespace Prism.Libraries.QuestionComposition.Databases.Connectivity
{
	/// <summary>
	/// Class that allows multithreaded connection to a real connection.
	/// Every member should use this class instead of the real IDbConnection for a multithreaded interface.
	/// The members that need to initialize access set up a bind from this class to the real connection from the provider,
	/// they call the member and afterwards the bind is released.
	/// </summary>
	internal class MtConnection : IDbConnection
	{
		/// <summary>
		/// Action codes double as indexes into evActions, and WaitAny returns the lowest signalled
		/// index, so stop outranks open and open outranks close.
		/// </summary>
		private const int Ac_STOP = 0;
		private const int Ac_OPEN = 1;
		private const int Ac_CLOSE = 2;

		/// <summary>
		/// Real connection that is being "multithreaded".
		/// </summary>
		private IDbConnection internalConnection;

		/// <summary>
		/// Main thead that runs while the connection exists,
		/// this thread is in charge of emulating the IDbConnection behaviour for every other thread.
		/// </summary>
		private void ConnectionThread()
		{
			int action;

			do
			{
				// Blocks until some event is set; the returned index is the action code to run.
				action = WaitHandle.WaitAny(evActions);

				switch (action)
				{
					case Ac_OPEN:
						internalConnection.Open();
						break;

					case Ac_CLOSE:
						internalConnection.Close();
						break;

					case Ac_STOP:
						break;
				}
				// Events are manual-reset, so the handled one must be reset here or WaitAny would
				// return it again at once.
				evActions[action].Reset();
				// Signals whoever is waiting that the action has run; evActionComplete is
				// manual-reset and is not reset in this loop.
				evActionComplete.Set();
			}
			while (action != Ac_STOP);
		}

		/// <summary>
		/// Events that are used as thread synchronizers
		/// </summary>
		private EventWaitHandle[] evActions;
		/// <summary>
		/// Set by the connection thread after every action, whatever the action was.
		/// </summary>
		private EventWaitHandle evActionComplete;

		/// <summary>
		/// Creates a multithreaded IDbConnection based on a real IDbConnection implementation.
		/// </summary>
		/// <param name="internalConnection"></param>
		public MtConnection(IDbConnection internalConnection)
		{
			if (internalConnection == null)
			{
				throw new ArgumentNullException("internalConnection");
			}

			this.internalConnection = internalConnection;

			// Sized to three, one event per action code from Ac_STOP to Ac_CLOSE.
			evActions = new EventWaitHandle[3];
			for (int i = 0; i < evActions.Length; i++)
			{
				evActions[i] = new EventWaitHandle(false, EventResetMode.ManualReset);
			}
			evActionComplete = new EventWaitHandle(false, EventResetMode.ManualReset);
		}

		IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		IDbTransaction IDbConnection.BeginTransaction()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		void IDbConnection.ChangeDatabase(string databaseName)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		void IDbConnection.Close()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		string IDbConnection.ConnectionString
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		int IDbConnection.ConnectionTimeout
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		IDbCommand IDbConnection.CreateCommand()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		string IDbConnection.Database
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		void IDbConnection.Open()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		ConnectionState IDbConnection.State
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		void IDisposable.Dispose()
		{
			for (int i = 0; i < evActions.Length; i++)
			{
				evActions[i].Close();
			}
			evActionComplete.Close();
		}
	}
}
