/*
 * Provides one lazily created AppModel shared through the static Instance property. Its IsDebug
 * flag only passes on the debug setting from CommonConstants.
 */
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Resources;

namespace Prism.Runtime.Base
{
    public class AppModel
    {
        #region PROPERTIES

        private static AppModel _instance;

        public bool IsDebug
        {
            get
            {
                return CommonConstants.IsDebug;
            }
        }


        #endregion PROPERTIES


        #region METHODS

        public static AppModel Instance
        {
            get
            {
                // Created on the first read and reused by every later read.
                if (_instance == null)
                    _instance = new AppModel();

                return _instance;
            }
        }

        #endregion METHODS
    }
}
