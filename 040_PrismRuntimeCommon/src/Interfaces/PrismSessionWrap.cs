/*
 * Holds one session's start and end times, id, IP address and user id as a mutable record
 * implementing IPrismSessionWrap. The constructor fills all five fields, and each property gets or
 * sets one of them directly.
 */
using System;

namespace Prism.Runtime.Common.Interfaces
{
	using DateTime = System.DateTime;
    /// <summary>
    /// Prism Session Wrap
    /// </summary>
    internal class PrismSessionWrap : IPrismSessionWrap
    {
        private DateTime oStartTime;
        private DateTime oEndTime;
        private long oSessionId;
        private string oIP;
        private string oUserId;

        #region Constructors

        /// <summary>
        /// Nothing checks that endTime is not before startTime, or that ip or userId is non-null.
        /// </summary>
        public PrismSessionWrap(DateTime startTime, DateTime endTime, long sessionId, string ip, string userId)
        {
            oStartTime = startTime;
            oEndTime = endTime;
            oSessionId = sessionId;
            oIP = ip;
            oUserId = userId;
        }

        #endregion

        #region Public Properties

        public DateTime StartTime
        {
            get => oStartTime;
            set => oStartTime = value;
        }

        public DateTime EndTime
        {
            get => oEndTime;
            set => oEndTime = value;
        }

        public long SessionId
        {
            get => oSessionId;
            set => oSessionId = value;
        }

        public string IP
        {
            get => oIP;
            set => oIP = value;
        }

        public string UserId
        {
            get => oUserId;
            set => oUserId = value;
        }

        #endregion
    }
}
