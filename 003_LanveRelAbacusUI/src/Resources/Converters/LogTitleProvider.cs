/*
 * Produces the title of a publish session log entry, checked in order. Failures keep their own
 * title, indexing entries show progress, grouped entries summarise rows or chunks, and all others
 * keep their title.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager.Abacus;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class LogTitleProvider : IMultiValueConverter
	{
		#region Public Methods

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null)
				return null;

			var log = values.OfType<PublishSessionLogEntry>().FirstOrDefault();

			if (log == null)
				return null;

			if (log.IsFailure)
				return log.Title;

			// Both counters are read through Value, so they must be set on indexing entries. They
			// are formatted with group separators, e.g. 1234 as "1,234" in an English culture.
			if (log.IsIndexingLog)
				return string.Format
					("Indexing values ({0} out of {1})", 
					log.IndexingSoFar.Value.ToString("N0"),
					log.IndexingTotalToReach.Value.ToString("N0"));

			if (log.GroupedPrevSiblings != null)
			{
				// Rows are summed only when this entry and every previous sibling carry valid
				// chunk data, e.g. 500 + 300 + 200 gives 1,000 rows.
				if (
					log.IsValidChunkProperties &&
					log.GroupedPrevSiblings.All(
						e => e is PublishSessionLogEntry && (e as PublishSessionLogEntry).IsValidChunkProperties))
				{
					var rows =	log.ChunkCountRecords.Value + 
								log.GroupedPrevSiblings.OfType<PublishSessionLogEntry>().Sum(
									e => e.ChunkCountRecords.Value);

					return string.Format(Logs.RowsImported, rows.ToString("N0"));
				}

				// Otherwise chunks are counted: the siblings, plus this entry, plus one more when
				// the group is closed. Two siblings in a closed group give 4.
				int chunks = log.GroupedPrevSiblings.Count();
				chunks++;

				if (log.IsClosedGroup)
					chunks++;

				return string.Format(Logs.ChunksImported, chunks);
			}

			return log.Title;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Public Methods

		#region Singleton

		static LogTitleProvider()
		{
			Instance = new LogTitleProvider();
		}
		public static LogTitleProvider Instance;

		#endregion Singleton
	}
}
