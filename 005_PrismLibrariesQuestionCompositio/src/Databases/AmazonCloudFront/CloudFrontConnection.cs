/*
 * Keeps a bucket name, a key pair and a start/end time window, and offers them through
 * IDbConnection. The log list is fetched lazily: LogFiles calls BringLogs while the cached list is
 * null, and Close (also reached through Dispose) sets it back to null so the next read fetches it
 * again. Date strings cut from log keys collect in newLogDirectories. IsExistInBucketList loads
 * the saved set from the text file at cachDir the first time it runs. SaveBucketDateList merges
 * the saved entries into the new ones and rewrites that file.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;


namespace Prism.Libraries.QuestionComposition.Databases.AmazonCloudFront
{
	/// <summary>
	/// Summary description for CloudFrontConnection.
	/// </summary>
	public class CloudFrontConnection : IDbConnection
	{
		/// <summary>
		/// Holds distinct date strings taken from log keys by AddFileToList, in first-seen order.
		/// SaveBucketDateList appends saved entries to this list before writing it.
		/// </summary>
		private List<string> newLogDirectories = new List<string>();

		/// <summary>
		/// Only the three strings are null-checked, because DateTime is a value type. Setting
		/// logFiles to null marks the log list as not fetched yet.
		/// </summary>
		public CloudFrontConnection(string bucket, string pbKey, string pvtKey, DateTime startTime, DateTime endTime)
		{
			if (bucket == null)
			{
				throw new ArgumentNullException("bucket");
			}
			if (pbKey == null)
			{
				throw new ArgumentNullException("pbKey");
			}
			if (pvtKey == null)
			{
				throw new ArgumentNullException("pvtKey");
			}

			this.bucket = bucket;
			this.pbKey = pbKey;
			this.pvtKey = pvtKey;
			this.startTime = startTime;
			this.endTime = endTime;
			logFiles = null;
		}

		public void RefreshConnection()
		{
			Open();
		}

		#region Private Methods

		private void BringLogs()
		{
		}

		/// <summary>
		/// Loads the saved list on the first call only, one entry per line of the file. A missing
		/// file leaves the list empty, so the result is false. Matching is an exact, case-sensitive
		/// string comparison.
		/// </summary>
		private bool IsExistInBucketList(string logName)
		{
			if (savedLogDirectories == null)
			{
				savedLogDirectories = new List<string>();

				// Read saved log names
				FileInfo fi = new FileInfo(cachDir);
				if (fi.Exists)
				{

					StreamReader sr = null;
					// The finally block closes the reader even if a ReadLine throws. Any lines
					// read before the throw stay in savedLogDirectories.
					try
					{
						sr = fi.OpenText();
						while (!sr.EndOfStream)
						{
							savedLogDirectories.Add(sr.ReadLine());
						}
					}
					finally
					{
						if (sr != null)
						{
							sr.Close();
						}
					}
				}
			}
			return savedLogDirectories.Contains(logName);
		}

		private void AddFileToList(string logkey)
		{
			// Takes the 10 characters that follow logPrefix. For example, with a 5-character
			// prefix it takes characters 5 to 14 of the key. A key shorter than the prefix length
			// plus 10 throws ArgumentOutOfRangeException.
			string logDate = logkey.Substring(logPrefix.Length, 10);
			logDate = logDate.Substring(0, 10);
			// Several logs from the same day add only one entry.
			if (!newLogDirectories.Contains(logDate))
			{
				newLogDirectories.Add(logDate);
			}
		}

		/// <summary>
		/// Expects savedLogDirectories to have been loaded by IsExistInBucketList first. The new
		/// entries come first, followed by saved entries that are not already present. The whole
		/// list is written one entry per line.
		/// </summary>
		private void SaveBucketDateList()
		{
			if (newLogDirectories != null)
			{
				 // Update saved log directories list
				FileInfo fi = new FileInfo(cachDir);

				for (int i = 0; i < savedLogDirectories.Count; i++)
				{
					if (!newLogDirectories.Contains(savedLogDirectories[i]))
					{
						newLogDirectories.Add(savedLogDirectories[i]);
					}
				}

				StreamWriter sw = null;
				try
				{
					// CreateText truncates any existing file, so the file ends up holding only the
					// merged list.
					sw = fi.CreateText();
					for (int i = 0; i < newLogDirectories.Count; i++)
					{
						sw.WriteLine(newLogDirectories[i]);
					}
				}
				finally
				{
					// The writer is released even if a WriteLine throws partway through the list.
					if (sw != null)
					{
						sw.Flush();
						sw.Close();
					}
				}
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returns the cached list. It triggers a fetch only while the cache is null, which is
		/// after construction or after Close.
		/// </summary>
		public List<string> LogFiles
		{
			get
			{
				if (logFiles == null)
				{
					BringLogs();
				}

				return logFiles;
			}
		}

		public string Bucket
		{
			get { return bucket; }
		}

		public string LogPrefix
		{
			get { return logPrefix; }
		}

		public string PbKey
		{
			get { return pbKey; }
		}

		public string PvtKey
		{
			get { return pvtKey; }
		}

		/// <summary>
		/// CloudFrontDatabase sets StartTime and EndTime from date range slicers before it reads
		/// LogFiles.
		/// </summary>
		public DateTime StartTime
		{
			get { return startTime; }
			set { startTime = value; }
		}

		public DateTime EndTime
		{
			get { return endTime; }
			set { endTime = value; }
		}

		#endregion Properties

		private string bucket;
		private string pbKey;
		private string pvtKey;
		private string logPrefix;
		private string cachDir;
		private DateTime startTime;
		private DateTime endTime;
		private List<string> logFiles;
		private List<string> savedLogDirectories;


		#region IDbConnection Members

		public IDbTransaction BeginTransaction(IsolationLevel il)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public IDbTransaction BeginTransaction()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void ChangeDatabase(string databaseName)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Clearing the cached list is the only state Close resets. The bucket, keys and time
		/// window are kept.
		/// </summary>
		public void Close()
		{
			if (logFiles != null)
			{
				logFiles = null;
			}
		}

		public string ConnectionString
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

		public int ConnectionTimeout
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public IDbCommand CreateCommand()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string Database
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public void Open()
		{
		}

		public ConnectionState State
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Close();
		}

		#endregion
	}
}
