using Microsoft.AnalysisServices.AdomdClient;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMDNet
{
	/// <summary>
	/// Implementation of IQueryRowReaderIterator over an ADOMD.NET AdomdDataReader object.
	/// </summary>
	internal class DataReaderIterator : IQueryRowReaderIterator
	{
		/// <summary>
		/// The ADOMD.NET connection opened to the server.
		/// </summary>
		AdomdConnection connection;

		/// <summary>
		/// The query results as a stream.
		/// </summary>
		AdomdDataReader reader;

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
		/// Constructor (from connection and data reader)
		/// </summary>
		/// <param name="connection">The ADOMD.NET connection opened to the server.</param>
		/// <param name="reader">The query results as a stream.</param>
		public DataReaderIterator( AdomdConnection connection, AdomdDataReader reader )
		{
			// This iterator yields no rows: MoveNext is always false and every per-row property
			// returns null. Only Close does anything, closing the reader before the connection.
			this.connection = connection;
			this.reader = reader;

			// With a count of zero the buffers are empty arrays; the properties below still return
			// null instead of these arrays.
			int totalMembers = 0;

			memberNames = new string[totalMembers];
			memberUniqueNames = new string[totalMembers];
			memberCaptions = new string[totalMembers];
			memberHasChildrens = new bool[totalMembers];
			levelUniqueNames = new string[totalMembers];
			
			cellValue = null;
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
			// The data reader is closed before its connection, since the reader reads through that
			// connection.
			reader.Close();
			connection.Close();
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool MoveNext()
		{
			return false;
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberNames
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberUniqueNames
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberCaptions
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool[] MemberHasChildrens
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberLevelUniqueNames
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public object Value
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool IsErrorValue
		{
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
