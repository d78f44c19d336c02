/*
 * Holds one recorded action as a mutable object implementing IPrismActionWrap. The constructor
 * copies in the time, action id, session id, user id and value, and each property reads or
 * replaces the matching field directly, with no checks.
 */
namespace Prism.Runtime.Common.Interfaces
{
	using DateTime = System.DateTime;
    /// <summary>
    /// Prism Action Wrap
    /// </summary>
    internal class PrismActionWrap : IPrismActionWrap
    {
        private System.DateTime oActionTime;
        private int oActionId;
        /// <summary>
        /// Uses the same long type as the session id held by PrismSessionWrap.
        /// </summary>
        private long oSessionId;
        private string oUserId;
        private string oActionValue;

        #region Constructors

        /// <summary>
        /// Stores every argument as given, so null strings and default times are accepted without
        /// validation.
        /// </summary>
        public PrismActionWrap(System.DateTime actionTime, int actionId, long sessionId, string userId,
            string actionValue)
        {
            oActionTime = actionTime;
            oActionId = actionId;
            oSessionId = sessionId;
            oUserId = userId;
            oActionValue = actionValue;
        }

        #endregion

        #region Public Properties

        public System.DateTime ActionTime
        {
            get => oActionTime;
            set => oActionTime = value;
        }

        public int ActionId
        {
            get => oActionId;
            set => oActionId = value;
        }

        public long SessionId
        {
            get => oSessionId;
            set => oSessionId = value;
        }

        public string UserId
        {
            get => oUserId;
            set => oUserId = value;
        }

        public string ActionValue
        {
            get => oActionValue;
            set => oActionValue = value;
        }

        #endregion
    }
}
