/*
 * On a thread pool thread, checks whether the server's headquarters is initialized and shows a
 * warning message box if it is not. One lock serializes the checks. A repeat check of the same
 * server within ten seconds is skipped unless it is forced.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Tools;
using Brand = Prism.Runtime.Common.Resources.Branding.Brand;

namespace LanveRel.Abacus.UI.Management.ViewModels
{
    static class ServerStateCheck
    {
        #region Private Fields

        private static Object _lockThis = new Object();
        private static DateTime _lastMsgTime = DateTime.Now;

        // 5 tries to send a message:
        private const uint _maxSendingAttempts = 5;

        private static AvailableServer _prevServer = null;
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns at once, and the work runs later. The check runs when there is no previous
        /// server, the name or descriptive name differs, more than 10 seconds have passed since the
        /// last completed check, or forceCheck is set. Each CommunicationException uses one of five
        /// attempts and adds a 2 second pause. Five failures therefore hold the lock for about 10
        /// seconds, show no warning, and still record the server as previous.
        /// </summary>
        public static void HandleServerState(AvailableServer newServer, bool forceCheck = false)
        {
            var sendingAttemptsNum = _maxSendingAttempts;
            var msgSent = false;
            ThreadPool.QueueUserWorkItem(o =>
            {
                lock (_lockThis)
                {
                    // We don't want the server to send the same message twice in a row (up to some timeout, which may trigger regardless the same servername):
                    if (_prevServer == null ||
                        !newServer.Name.IsEqual(_prevServer.Name) ||
                        !newServer.DescriptiveName.IsEqual(_prevServer.DescriptiveName) || 
                        DateTime.Now - _lastMsgTime > TimeSpan.FromSeconds(10) || forceCheck)
                    {
                        _prevServer = newServer;
                        while (sendingAttemptsNum > 0u && !msgSent)
                        {
                            try
                            {
                                sendingAttemptsNum--;
                                if (!newServer.Manager.cloudManager.IsHeadquartersInitialized())
                                {
                                    MessageBox.Show(BrandStringFormatter.Convert(ErrorMessages.HQNotInitialized, Brand.Brand_rennetia), Brand.Brand_serverconsole, MessageBoxButtons.OK,
                                                    MessageBoxIcon.Warning);
                                }
                                // Updated after every completed check, even when no warning was
                                // shown, so it also holds back the next check of the same server.
                                _lastMsgTime = DateTime.Now;
                                msgSent = true;
                            }
                            // if some connection problem with the AgileCloud, need to request the AgileCloud until the max sent attempts have exceeded already:
                            catch(System.ServiceModel.CommunicationException)
                            {
                                System.Threading.Thread.Sleep(2000);
                            }
                        }
                    }
                }
            });
        }
        
        #endregion
    }
}
