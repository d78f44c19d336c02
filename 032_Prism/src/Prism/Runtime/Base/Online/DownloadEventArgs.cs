/*
 * Event data for download progress: a number or a status text going to handlers, and a Cancel flag
 * that handlers set to ask the sender to stop.
 */
using System;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Online
{
    public class DownloadEventArgs : EventArgs
    {
        /// <summary>
        /// Handlers may write this. FileDownloader reads it back after raising the event and stops
        /// its read loop when it is true.
        /// </summary>
        public bool Cancel 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.cancel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.cancel = value;
            }
        }

        public int Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.value;
            }
        }

        public string State
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.state;
            }
        }

        /// <summary>
        /// Progress form: State stays empty and Value holds the number given, which FileDownloader
        /// uses as a percentage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DownloadEventArgs(int value)
        {
            this.state = string.Empty;
            this.value = value;
        }

        /// <summary>
        /// Status form: Value keeps its default of 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DownloadEventArgs(string state)
        {
            this.state = string.Empty;
            this.state = state;
        }
        bool cancel;
        int value;
        string state;
    }

}
