/*
 * Sets the action of an IActionHost document as an undoable command. ExecutionBody swaps in the
 * host's new action and remembers the old one. Undo and Redo run a fresh non-undoable clone with
 * the previous or the new action, so replaying never adds another undo entry. Both actions are
 * stored in the command data as XML strings and rebuilt from them. GiveParentContext puts the
 * document's parent into its grandparent's context.
 */
using System;
using Prism.Runtime.AES.Commands;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES;
using System.Xml;
using System.IO;
using Prism.Runtime.Common.Serialization;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("ActionConsumer_SetAction", true, true)]
    public class SetActionCommand : DocCommand
    {
        public const string Key = "ActionConsumer_SetAction";
        /// <summary>
        /// Command-data keys for the previous and the new action's XML; a key is written only for a
        /// non-null action.
        /// </summary>
        const string _PrevActionKey = "PA";
        const string _NewActionKey = "NA";

        ActionBase _action;
        ActionBase _prevAction;

        public SetActionCommand(IContext document)
            : base(document)
        {
            // A document that is not an IActionHost is rejected at construction, so the cast in
            // ExecutionBody always yields a host.
            if (!(document is IActionHost))
                throw TypeErrorException.Generate(document.GetType(), typeof(IActionHost));
            SupportUndo = true;
            SupportUI = false;
            ForceContext = true;
        }

        public SetActionCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is IActionHost))
                throw TypeErrorException.Generate(document.GetType(), typeof(IActionHost));
            SupportUndo = true;
            SupportUI = false;
            ForceContext = true;
        }

        public void Execute(ActionBase action)
        {
            _action = action;

            Execute();
        }

        /// <summary>
        /// The previous action is captured before the new one is set; undo relies on this order. A
        /// null new action is set without a refresh.
        /// </summary>
        public override void ExecutionBody()
        {
            IActionHost ic = _document as IActionHost;
            _prevAction = ic.Action;
            ic.Action = _action;
            if (_action != null)
                _action.Refresh();
        }

        public ActionBase Action
        {
            get { return _action; }
            set { _action = value; }
        }
        public ActionBase PreviousAction
        {
            get { return _prevAction; }
        }

        public override void Undo()
        {
            // A clone with SupportUndo false applies the previous action without recording itself,
            // and the _prevAction captured in the original run is what gets restored.
            SetActionCommand cmd = Clone() as SetActionCommand;
            cmd.SupportUndo = false;
            cmd.Execute(_prevAction);
        }

        public override void Redo()
        {
            SetActionCommand cmd = Clone() as SetActionCommand;
            cmd.SupportUndo = false;
            cmd.Execute(_action);
        }

        /// <summary>
        /// Writes the action through its own Serialize into an XML string stored under actionKey; a
        /// null action adds nothing, and DeserializeAction reads that back as null.
        /// </summary>
        private void SerializeAction(GenericDictionary cmdata, ActionBase action, string actionKey)
        {
            if (action != null)
            {
                using (StringWriter sw = new StringWriter())
                {
                    using (XmlTextWriter xw = new XmlTextWriter(sw))
                    {
                        action.Serialize(CID, xw);
                    }

                    sw.Flush();
                    cmdata.Add(actionKey, sw.ToString());
                }
            }
        }

        private ActionBase DeserializeAction(GenericDictionary cmdata, string actionkey)
        {
            ActionBase ab = null;
            if (cmdata.ContainsKey(actionkey))
            {
                using (StringReader sr = new StringReader(cmdata[actionkey]))
                {
                    using (XmlTextReader xr = new XmlTextReader(sr))
                    {
                        xr.DtdProcessing = DtdProcessing.Prohibit;
                        xr.XmlResolver = null;
                        ab = ActionBase.CreateAction(CID, _env, xr);
                    }
                }
            }

            return ab;
        }

        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            SerializeAction(cmdata, _prevAction, _PrevActionKey);
            SerializeAction(cmdata, _action, _NewActionKey);
        }

        /// <summary>
        /// A missing key gives null, so a command saved with no previous action undoes to no
        /// action.
        /// </summary>
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            _prevAction = DeserializeAction(cmdata, _PrevActionKey);

            _action = DeserializeAction(cmdata, _NewActionKey);
        }

        /// <summary>
        /// With ForceContext on (set in both constructors), the parent's DID is added to the
        /// grandparent's context if it is not already there. A missing parent, or a grandparent
        /// that is not an IContext, leaves the context unchanged.
        /// </summary>
        protected override void GiveParentContext()
        {
            if (ForceContext)
            {
                if (_document.Parent != null)
                {
                    IContext c = _document.Parent.Parent as IContext;

                    if (c != null)
                    {
                        if (!c.ContextDocuments.ContainsKey(_document.Parent.DID))
                            c.UpdateContext(_document.Parent.DID);
                    }
                }
            }
        }

        public override object Clone()
        {
            // The clone shares the document but neither action; Undo and Redo pass the action in
            // through Execute.
            return new SetActionCommand(_document);
        }
    }
}
