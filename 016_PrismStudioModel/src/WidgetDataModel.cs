/*
 * Base for widget data exports in three forms: an item sequence, a DataTable and CSV text. Each
 * public method first puts the widget's page in context, then runs the subclass's core method
 * under a per-instance lock. The CSV overloads for strings, streams and files all funnel into the
 * TextWriter one.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Prism.Runtime.Base.Exceptions;

namespace Prism.StudioModel
{
    public abstract class WidgetDataModel
    {
        /// <summary>
        /// Serializes exports on this instance only. The lock is reentrant, so a core method may
        /// call another public export on the same thread.
        /// </summary>
        protected readonly object syncroot = new object();

        protected WidgetDataModel(PrismWidget widget)
        {
            Widget = widget;
        }

        internal PrismWidget Widget { get; private set; }

        public IEnumerable<WidgetDataItem> AsEnumerable()
        {
            Widget.SetInContext();

            IEnumerable<WidgetDataItem> result;
            lock (syncroot)
                result = AsEnumerable_core();

            return result;
        }

        protected abstract IEnumerable<WidgetDataItem> AsEnumerable_core();

        public DataTable AsDataTable()
        {
            Widget.SetInContext();

            DataTable dtable = new DataTable(Widget.Title);
            lock (syncroot)
            {
                // Suspends notifications, index upkeep and constraint checks while the subclass
                // adds rows.
                dtable.BeginLoadData();
                FillDataTable(dtable);
                dtable.EndLoadData();
            }

            return dtable;
        }

        protected abstract void FillDataTable(DataTable dtable);

        public void WriteCSV(TextWriter writer, CSVSettings settings)
        {
            Widget.SetInContext();

            PrismNullArgumentException.VerifyNotNull(writer, "writer");
            PrismNullArgumentException.VerifyNotNull(settings, "settings");

            lock (syncroot)
            {
                WriteCSV_core(writer, settings);
                // Flushed inside the lock so buffered text reaches the target even when the writer
                // is never disposed, as in the Stream overload.
                writer.Flush();
            }
        }

        protected abstract void WriteCSV_core(TextWriter writer, CSVSettings settings);

        public string AsCsv(CSVSettings settings)
        {
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                WriteCSV(sw, settings);
            }

            return sb.ToString();
        }

        public void WriteCSV(Stream stream, CSVSettings settings)
        {
            // The StreamWriter is left undisposed, so the caller's stream stays open.
            WriteCSV(new StreamWriter(stream), settings);
        }

        public void WriteCSV(string filename, CSVSettings settings)
        {
            // FileMode.Create replaces an existing file, and FileShare.None keeps others out while
            // writing.
            using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                WriteCSV(stream, settings);
            }
        }
    }
}
