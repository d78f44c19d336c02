/*
 * An environment document that creates and registers its IntelliAppManagerDocument when
 * constructed and removes it from the environment when disposed.
 */
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using System;

namespace LanveRel.IntelliAppServices
{
    public abstract class IIntelliAppBase : EnvironmentDocument, IIntelliApp
    {
        private bool _isRefreshing;

        #region ctor
        public IIntelliAppBase(Prism.Runtime.AES.Host.Environment environment, string did)
            : base(environment, did)
        {
            InitIntelliApp();
        }

        public override void Dispose()
        {
            // Repeated Dispose calls stop here. The manager is removed from _env.RDT before the
            // base dispose runs.
            if (Disposed)
                return;
            _env.RDT.RemoveDocument(_intelliApp);
            _intelliApp = null;
            base.Dispose();
        }
        #endregion

        #region IntelliApp
        private void InitIntelliApp()
        {
            // When the environment is closing or closed, no manager is created and IntelliApp
            // stays null.
            if (_env.Closing || _env.Closed)
                return;

            _intelliApp = CreateIntelliApp();
            _env.RegisterDocument(_intelliApp);
            Children.RemoveAt(0);
        }

        private IntelliAppManagerDocument _intelliApp = null;
        public IntelliAppManagerDocument IntelliApp
        {
            get { return _intelliApp; }
        }

        /// <summary>
        /// Called from the base constructor, so an override runs before any derived constructor
        /// body.
        /// </summary>
        protected virtual IntelliAppManagerDocument CreateIntelliApp()
        {
            return new IntelliAppManagerDocument(this);
        }

        protected virtual void SetupUserContext()
        {
        }

        #endregion
    }
}
