/*
 * Holds a snap on/off value and, when executed, writes it into the environment's CanvasSettings.
 * State reads and writes the same value as Snap, and the command is not undoable.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing.Commands.CanvasCommands
{
    [CommandSettings("CanvasCommands_UpdateSnap", true,true)]
    public class UpdateSnap : EnvCommand, IStateCommand
    {
        public const string Key = "CanvasCommands_UpdateSnap";

        public UpdateSnap(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            SupportUI = true;
            SupportUndo = false;

        }

        bool _snap;
        public bool Snap
        {
            set { _snap = value; }
            get { return _snap; }
        }

        /// <summary>
        /// The value must be stored before base.Execute runs the command.
        /// </summary>
        internal void Execute(bool snap)
        {
            _snap = snap;

            base.Execute();
        }

        #region IStateCommand Members

        public bool State
        {
            get
            {
                return Snap;
            }
            set
            {
                Snap = value;
            }
        }

        public void UpdateState(int groupIndex, object obj)
        {
            
        }

        public object GetState(int groupIndex)
        {
            return null;
        }

        #endregion


        public override void ExecutionBody()
        {
            ApplicationInstance.Instance.SettingsManager.GetSettings<CanvasViews.CanvasSettings>(Environment,"CanvasSettings").Snap = _snap;
            
        }
        /// <summary>
        /// The clone gets only the environment, so its Snap starts false until it is set or passed
        /// to Execute(bool).
        /// </summary>
        public override object Clone()
        {
                return new UpdateSnap(Environment);
        }
    }
}
