/*
 * Event data for a download that carries either a numeric value or a state text, depending on
 * which constructor was used.
 */
using System;

namespace Prism.Applications.Desktop.Common
{
    public class DownloadEventArgs : EventArgs
    {
        private int oValue;
        /// <summary>
        /// Stays empty when the numeric constructor is used, just as oValue stays 0 when the text
        /// constructor is used.
        /// </summary>
        private string oState = string.Empty;

        public DownloadEventArgs(int value)
        {
            this.oValue = value;
        }

        public DownloadEventArgs(string state)
        {
            this.oState = state;
        }

        public int Value
        {
            get { return this.oValue; }
        }

        public string State
        {
            get { return this.oState; }
        }
    }
}
