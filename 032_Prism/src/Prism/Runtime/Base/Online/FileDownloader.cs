/*
 * Downloads a URL to a local file in 1024-byte blocks, appending each block to the file and
 * tracking byte counts, average rate and percent progress. Download gets its stream, size and
 * resume offset from DownloadData and fills the byte-count properties. It raises ProgressChanged
 * every sixteenth block, and a handler that sets Cancel ends the loop. The formatted string
 * properties are recomputed on each read from the raw counters through GetBestSizeString.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace Prism.Runtime.Base.Online
{
    public class FileDownloader
    {
        public long BytesDownloaded 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.bytesDownloaded;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.bytesDownloaded = value;
            }
        }
        /// <summary>
        /// Picks a binary unit by range and formats it with one decimal in the invariant culture.
        /// For example, 1536 bytes falls in the 1024..1048575 range and 1536/1024 = 1.5, giving
        /// "1.5k", while 3221225472 gives "3.0g". The ".0" format prints no leading zero, so 0
        /// bytes gives ".0b". Negative counts match no range and take the terabyte branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBestSizeString(long countBytes)
        {
            double size = 0.0;
            string suffix = string.Empty;
            if ((countBytes >= 0L) && (countBytes < 0x400L)) 
            {
                suffix = "b";
                size = countBytes;
            }
            else if ((countBytes >= 0x400L) && (countBytes < 0x100000L)) 
            {
                suffix = "k";
                size = countBytes / ((double) 0x400);
            }
            else if ((countBytes >= 0x100000L) && (countBytes < 0x40000000L)) 
            {
                suffix = "m";
                size = countBytes / 1048576.0;
            }
            else if ((countBytes >= 0x40000000L) && (countBytes < 0x10000000000L)) 
            {
                suffix = "g";
                size = countBytes / 1073741824.0;
            }
            else 
            {
                suffix = "t";
                size = countBytes / 1099511627776.0;
            }
            return (size.ToString(".0", CultureInfo.InvariantCulture) + suffix);
         }

        public string Downloaded 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetBestSizeString(this.BytesDownloaded);
            }
        }
        public string Left 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetBestSizeString(this.BytesLeft);
            }
        }
        public long BytesLeft 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.bytesLeft;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.bytesLeft = value;
            }
        }

        public string Total 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetBestSizeString(this.BytesTotal);
            }
        }
        public long BytesTotal 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.bytesTotal;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.bytesTotal = value;
            }
        }

        public string AvgKbps 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.avgKbps;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.avgKbps = value;
            }
        }
        public bool IsProgressKnown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isProgressKnown;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.isProgressKnown = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileDownloader()
        {
        }

        /// <summary>
        /// Blocks until the stream ends or a handler cancels. It throws FileLoadException when
        /// DownloadData.Create returns null, and the finally block closes any DownloadData that was
        /// created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Download(string url, string file)
        {
            DownloadData data = null;
            DateTime now = DateTime.Now;
            try
            {
                data = DownloadData.Create(url, file);
                if (data == null)
                {
                    throw new FileLoadException();
                }
                byte[] buffer = new byte[0x400];
                // Starts at the resume offset so the reported percentage covers the whole file,
                // while BytesDownloaded counts only this call's bytes. For example, resuming at
                // 400 KB of a 1000 KB file makes BytesLeft start at 600 KB.
                long downloaded = data.StartPoint;
                this.IsProgressKnown = data.IsProgressKnown;
                this.BytesTotal = data.FileSize;
                this.BytesDownloaded = 0L;
                this.BytesLeft = data.FileSize - data.StartPoint;
                int bytesRead = 0;
                int blockCount = 0;
                while ((bytesRead = data.DownloadStream.Read(buffer, 0, 0x400)) > 0)
                {
                    downloaded += bytesRead;
                    this.SaveToFile(buffer, bytesRead, file);
                    this.BytesLeft -= bytesRead;
                    this.BytesDownloaded += bytesRead;
                    // blockCount is 0 on the first block, so progress is reported on blocks 0, 16,
                    // 32 and so on, about every 16 KB. Cancelling breaks out before the rate is
                    // updated for that block.
                    if (((blockCount % 0x10) == 0) && !this.RaiseProgressChanged(downloaded, data.FileSize))
                    {
                        break;
                    }
                    // Average in kilobytes per second since Download began. The numerator includes
                    // the resume offset, so a resumed download shows a higher rate than the bytes
                    // actually fetched in this call.
                    double rate = (downloaded / 1024.0) / DateTime.Now.Subtract(now).TotalSeconds;
                    this.AvgKbps = rate.ToString(".0", CultureInfo.InvariantCulture);
                    blockCount++;
                }
                // Sends a final 100 percent (0 when progress is unknown) even after a cancel, and
                // its return value is ignored.
                this.RaiseProgressChanged(100L, 100L);
            }
            finally
            {
                if (data != null)
                {
                    data.Close();
                }

            }
        }

        /// <summary>
        /// Opens the file again for every block. FileMode.Append creates the file if it is missing
        /// and writes after any existing bytes, which lets a resumed download continue the partial
        /// file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveToFile(byte[] buffer, int count, string fileName)
        {
            FileStream stream = null;
            try
            {
                stream = File.Open(fileName, FileMode.Append, FileAccess.Write);
                stream.Write(buffer, 0, count);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Converts current/target to a whole percent by truncation, so 512000 of 1024000 gives 50;
        /// the result is forced to 0 when the size is unknown. Returns false only when a handler
        /// set Cancel, and returns true when there are no subscribers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RaiseProgressChanged(long current, long target)
        {
            int percent = (int) ((current / ((double) target)) * 100.0);
            if (!this.IsProgressKnown)
            {
                percent = 0;
            }
            DownloadEventArgs args = new DownloadEventArgs(percent);
            if (this.ProgressChanged != null)
            {
                this.ProgressChanged(this, args);
            }
            return !args.Cancel;
         }

        public event DownloadProgressHandler ProgressChanged;

        public delegate void DownloadProgressHandler(object obj, DownloadEventArgs args);
        

        const int downloadBlockSize = 0x400;
        long bytesDownloaded;
        long bytesLeft;
        long bytesTotal;
        string avgKbps;
        bool isProgressKnown;
        
    }
}
