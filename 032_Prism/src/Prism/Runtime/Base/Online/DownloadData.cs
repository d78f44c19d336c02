using System;
using System.IO;
using System.Net;

namespace Prism.Runtime.Base.Online
{
    /// <summary>
    /// An open download for FileDownloader. A partly downloaded target file is resumed: the
    /// request asks for the rest with a Range header, and StartPoint is the length already on disk.
    /// When the server sends the whole file instead, the partial file is deleted and the download
    /// starts at 0.
    /// </summary>
    public class DownloadData
    {
        private WebResponse _response;
        private Stream _stream;

        private DownloadData(WebResponse response, long size, long start)
        {
            _response = response;
            FileSize = size;
            StartPoint = start;
            IsProgressKnown = size > -1;
        }

        public long FileSize { get; private set; }

        public long StartPoint { get; private set; }

        public bool IsProgressKnown { get; private set; }

        public Stream DownloadStream
        {
            get
            {
                if (_stream == null)
                {
                    _stream = _response.GetResponseStream();
                }
                return _stream;
            }
        }

        public static DownloadData Create(string url, string file)
        {
            long start = File.Exists(file) ? new FileInfo(file).Length : 0;

            WebRequest request = WebRequest.Create(url);
            HttpWebRequest http = request as HttpWebRequest;
            if (http != null && start > 0)
            {
                http.AddRange(start);
            }

            WebResponse response = request.GetResponse();
            long size = response.ContentLength;

            HttpWebResponse httpResponse = response as HttpWebResponse;
            if (start > 0)
            {
                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.PartialContent)
                {
                    // ContentLength is the rest only; the total adds what is already on disk.
                    if (size > -1)
                    {
                        size += start;
                    }
                }
                else
                {
                    // The server ignored the range: the whole file comes again.
                    File.Delete(file);
                    start = 0;
                }
            }

            return new DownloadData(response, size, start);
        }

        public void Close()
        {
            if (_stream != null)
            {
                _stream.Close();
            }
            _response.Close();
        }
    }
}
