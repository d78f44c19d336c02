/*
 * Runs a timed action that gets the "IntelliApp_RefreshElement" context command from the attached
 * Prism document and executes it. Before that, CountDown checks flags and document state, then
 * shows a WPF countdown view in an ElementHost centred over the host WinForms window, with the
 * environment's command handlers disabled. The document reference is used by the refresh, the
 * countdown and the PrismDocument property. Serialization adds no data of its own.
 */
using System;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Managers.Timelines;
using System.Xml.Serialization;
using System.Xml;
using Prism.Runtime.Base;
using System.Windows.Forms.Integration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;

using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using System.Drawing;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.InformationSharing.Tools.ScheduledActions
{
    public class RefreshPrismDocumentAction : TimedActionBase
    {
        /// <summary>
        /// Null after the load constructor; refresh and countdown do nothing until the property
        /// sets it.
        /// </summary>
        private PrismDocument _doc;

        //ctor to load
        public RefreshPrismDocumentAction(Environment env)
            : base(env)
        {

        }

        //ctor to refresh
        public RefreshPrismDocumentAction(Environment env, PrismDocument doc)
            : this(env)
        {
            _doc = doc;
        }

        //ctor to save
        public RefreshPrismDocumentAction(Environment env, ScheduleInfoBase scheduleInfo, PrismDocument doc)
            : base(env, scheduleInfo)
        {
            _doc = doc;
        }

        private void ExecuteRefreshCommand()
        {
            if (_doc == null) return;
            // A disposed document is skipped, so the refresh command is not created for it.
            if (_doc.Disposed) return;

            RefreshCommand command = _doc.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
            command.Execute();
        }

        public override Result ExecutionBody()
        {
            ExecuteRefreshCommand();
            // Returned whether or not a refresh was actually executed.
            return Result.Active;
        }


        public override void CountDown()
        {
            if (_doc == null) return;
            // In an editable (non-read-only) environment the countdown runs only when the
            // authoring flag is on, and that flag defaults to off.
            if (_env.ReadOnly == false && FlagsService.Get("IS_RefreshDocumentAction_IsEnabledInAuthoring", false) == false)
                return;
            if (_doc.IsClosing == true) return;
            if (_env.WaitingHandler.Installed == true) return;
            


            _isCountdownStarted = true;
            if (_env.GetEnvironmentWindow() is Form == false)
                throw new NotImplementedException("refresh action countdown can run only in Winforms environment");

            // Handlers are disabled here and this method does not re-enable them.
            _env.CommandManager.AllHandlersDisabled = true;
            Form _frm = _env.GetEnvironmentWindow() as Form;

            ElementHost _host = new ElementHost();
            ActionsCountDownView view = new ActionsCountDownView(this, _host);
            _host.AutoSize = false;
            _host.BackColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
            _host.BackColorTransparent = false;
            _host.Visible = true;
            _host.Width = (int)view.Width;
            _host.Height = (int)view.Height;
            // Centres on the form's outer size, so a 1000x800 form and a 300x200 view give a
            // location of (350, 300).
            _host.Location = new System.Drawing.Point((_frm.Width - (int)view.Width) / 2, (_frm.Height - (int)view.Height) / 2);
            _host.Child = view;

            // Overrides the Visible set above with the flag, which defaults to true; the host is
            // added to the form even when hidden.
            _host.Visible = FlagsService.Get("IS_RefreshDocumentAction_ShowCountdown", true);

            _frm.Controls.Add(_host);
            _host.BringToFront();
        }

        #region Properties

        public PrismDocument PrismDocument
        {
            get { return _doc; }
            internal set { _doc = value; }
        }

        #endregion


        #region Serialization/deserialization
        /// <summary>
        /// No extra XML is read or written for this action.
        /// </summary>
        public override void ReadActionAdditionalData(XmlTextReader reader)
        {
        }

        public override void WriteActionAdditionalData(XmlTextWriter writer)
        {
        }


        #endregion



    }

}
