using System;
using System.Threading;
using Microsoft.AnalysisServices.AdomdClient;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMDNet
{
	/// <summary>
	/// Implementation of IQueryRowReaderIterator over an ADOMD.NET CellSet object.
	/// </summary>
	internal class SingleThreadedCellsetIterator : IQueryRowReaderIterator
	{
		/// <summary>
		/// Event raised when MoveNext() method is invoked. Thread-commands constants
		/// </summary>
		const int EVT_NEXTRESULT = 0;

		/// <summary>
		/// Event raised when Close() method is invoked. Thread-commands constants
		/// </summary>
		const int EVT_CLOSE		= 1;
		
		/// <summary>
		/// The ADOMD.NET connection opened to the server.
		/// </summary>
		AdomdConnection connection;
		/// <summary>
		/// The query results.
		/// </summary>
		CellSet cellSet;
		
		/// <summary>
		/// The thread used to execute the query (connection constraint).
		/// </summary>
		Thread thread;
		
		/// <summary>
		/// Mutex to sinchronize execution.
		/// </summary>
		Mutex mutex;
		
		/// <summary>
		/// AutoResetEvent's to control thread behaviour.
		/// </summary>
		AutoResetEvent[] commandSignals = new AutoResetEvent[2]{ new AutoResetEvent(false), new AutoResetEvent(false) };

		/// <summary>
		/// Set by the worker once it owns the mutex.
		/// </summary>
		ManualResetEvent started = new ManualResetEvent(false);

		/// <summary>
		/// Set by the worker once it has read the next row.
		/// </summary>
		AutoResetEvent resultReady = new AutoResetEvent(false);

		/// <summary>
		/// Exception raised by the worker while opening the connection or executing the query.
		/// </summary>
		Exception error;

		/// <summary>
		/// CellsetIterator instance
		/// </summary>
		IQueryRowReaderIterator iterator;
		
		/// <summary>
		/// MemberNames for the current iteration.
		/// </summary>
		string[] memberNames;
		
		/// <summary>
		/// MemberUniqueNames for the current iteration.
		/// </summary>
		string[] memberUniqueNames;
		
		/// <summary>
		/// MemberCaptions for the current iteration.
		/// </summary>
		string[] memberCaptions;

		/// <summary>
		/// LevelUniqueName for the current iteration.
		/// </summary>
		string[] levelUniqueNames;

		/// <summary>
		/// MemberHasChildren for the current iteration.
		/// </summary>
		bool[] memberHasChildrens;

		/// <summary>
		/// Cell value for current iteration.
		/// </summary>
		object cellValue;

		/// <summary>
		/// MDX to execute
		/// </summary>
		string mdx;

		/// <summary>
		/// Result from MoveNext() method from iterator.
		/// </summary>
		bool moveNextResult;
		
		/// <summary>
		/// Indicates if iterator has values or not.
		/// </summary>
		bool hasValues;
		
		/// <summary>
		/// Indicates if iterator has gotten an error value in cell or not.
		/// </summary>
		bool	isErrorValue;

		/// <summary>
		/// Indicates that resultset has rows or not
		/// </summary>
		bool	hasRows;

		/// <summary>
		/// Constructor (from connection and cellset)
		/// </summary>
		/// <param name="connection">The ADOMD.NET connection.</param>
		/// <param name="mdx">MDX to execute.</param>
		public SingleThreadedCellsetIterator( AdomdConnection connection, string mdx )
		{
			// Every use of the connection takes place on the worker thread started below. The
			// caller thread only signals commands and reads copies of the results.
			this.connection = connection;
			this.mdx		= mdx;

			cellSet			= null;
			this.mdx		= mdx;
			
			iterator		= null;
			moveNextResult	= false;

			memberNames = null;
			memberUniqueNames = null;
			memberCaptions = null;
			levelUniqueNames = null;
			memberHasChildrens = null;
			cellValue = null;
			
			hasRows			= false;
			isErrorValue	= false;
			hasValues		= false;

			// The mutex is created here without an owner, and the worker takes it before it opens
			// the connection.
			mutex			= new Mutex();
			
			thread			= new Thread(new ThreadStart(ThreadProc));
			thread.Start();
			
			// wait until thread is started
			started.WaitOne();
			
			// Blocks until the worker releases the mutex after it has built the cellset, so
			// HasRows-style state is set by the time the constructor returns.
			mutex.WaitOne();
			mutex.ReleaseMutex();

			if ( error != null )
				throw error;
		}

		/// <summary>
		/// Encapsulates all the logic to create a ADOMD.Net connection and use it
		/// to execute a command in a single thread, following the singlethread constraint
		/// that an ADOMD.Net connection imposes to user logic.
		/// This in efect guarrantees that the API could be used in different CLR threads.
		/// </summary>
		void ThreadProc()
		{
			// Holds the mutex across connection open, query execution and iterator setup; the
			// constructor waits on it.
			mutex.WaitOne();
			started.Set();

			try
			{

				AdomdCommand command = connection.CreateCommand();
				command.CommandText = mdx;

				connection.Open();
				cellSet		= command.ExecuteCellSet();

				iterator	= new ADOMDNet.CellsetIterator(connection, cellSet);
				hasRows		= iterator.HasRows;
				hasValues	= iterator.HasValues;
			}
			catch ( Exception e )
			{
				error = e;
				connection.Close();
				mutex.ReleaseMutex();
				return;
			}

			mutex.ReleaseMutex();
			
			bool closing = false;
			while ( !closing )
			{
				// Index 0 is next-row and index 1 is close, matching EVT_NEXTRESULT and EVT_CLOSE.
				// If both are set, WaitAny returns the lowest index, so a pending next-row is
				// served before close.
				int eventIndex = WaitHandle.WaitAny(this.commandSignals);
				
				switch( eventIndex )
				{
					// nextResult() method
					case EVT_NEXTRESULT:
						// The member arrays are the inner iterator's reused buffers, so they are
						// shared by reference and not copied.
						moveNextResult		= iterator.MoveNext();

						memberNames			= iterator.MemberNames;
						memberUniqueNames	= iterator.MemberUniqueNames;
						memberCaptions		= iterator.MemberCaptions;
						memberHasChildrens	= iterator.MemberHasChildrens;
						levelUniqueNames	= iterator.MemberLevelUniqueNames;
						isErrorValue		= iterator.IsErrorValue;
						cellValue			= iterator.Value;
						resultReady.Set();
						break;
					
					// close() method
					case EVT_CLOSE:
						closing = true;
						break;
				}
			}

			// The connection is closed on the same thread that opened it. The inner iterator's
			// Close is never called here.
			connection.Close();
		}
		
		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public void Reset()
		{
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public void Close()
		{
			// Signals the worker to leave its loop, then waits for it to close the connection
			// before returning.
			commandSignals[EVT_CLOSE].Set();
			thread.Join();
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool MoveNext()
		{
			// Waits until the worker has read the row and stored its values.
			commandSignals[EVT_NEXTRESULT].Set();
			resultReady.WaitOne();

			return moveNextResult;			
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberNames
		{
			get
			{
				return memberNames;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberUniqueNames
		{
			get
			{
				return memberUniqueNames;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberCaptions
		{
			get
			{
				return memberCaptions;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool[] MemberHasChildrens
		{
			get
			{
				return memberHasChildrens;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberLevelUniqueNames
		{
			get
			{
				return levelUniqueNames;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public object Value
		{
			get
			{
				return cellValue;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool IsErrorValue
		{
			// These three getters return constants, not the fields the worker fills in.
			get
			{
				return false;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool HasValues
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool HasRows
		{
			get
			{
				return false;
			}
		}
	}
}
