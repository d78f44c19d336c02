/*
 * Changes a chart document's chart type as an undoable step, storing the previous and new types as
 * ints. The new type comes either from Execute(int) or from a non-empty CommandParameter parsed in
 * BeforeExecution, and on both paths the previous type is read from ChartElementType first. Undo
 * and Redo replay the change through a clone with undo support off. Both values are saved into and
 * restored from the command data dictionary.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
namespace LanveRel.InformationSharing.Commands
{
    #region SetTypeCommand

    [CommandSettings("SetType", true, true)]
    public class SetTypeCommand : DocCommand
    {
        public SetTypeCommand(IContext document) : base(document)
        {
            SupportUI = true;
            SupportUndo = true;
        }

        public SetTypeCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUI = true;
            SupportUndo = true;
        }
        protected override void BeforeExecution(ref bool cancel)
        {
            // With an empty parameter, the values already set through Execute(int) or NewType are
            // kept. Example: parameter "3" while the chart type is 1 gives a previous type of 1
            // and a new type of 3, so Undo later runs Execute(1). A non-numeric parameter makes
            // int.Parse throw a FormatException.
            if (!string.IsNullOrEmpty(CommandParameter))
            {
                oPrevStyle = (int)(_document as ChartDocument).ChartElementType;
                oNewStyle = int.Parse(CommandParameter);
            }
            // The values are captured before the base check runs.
            base.BeforeExecution(ref cancel);
        }
        public void Execute(int type)
        {
            // The previous type is read before base.Execute, so it is the type in effect before
            // this change.
            oPrevStyle = (int)(_document as ChartDocument).ChartElementType;
            oNewStyle = type;
            base.Execute();
        }
        public override void ExecutionBody()
        {
        }
        public override void Undo()
        {
            // The clone has no stored values. Execute(oPrevStyle) fills them and reads the current
            // type as the clone's own previous type.
            SetTypeCommand cmd = this.Clone() as SetTypeCommand;
            cmd.SupportUndo = false;
            cmd.Execute(oPrevStyle);            
        }
        public override void Redo()
        {
            SetTypeCommand cmd = this.Clone() as SetTypeCommand;
            cmd.SupportUndo = false;
            cmd.Execute(oNewStyle);      
        }
        int oNewStyle;
        int oPrevStyle;
        /// <summary>
        /// Both SerializeCommandData and DeserializeCommandData use these names, so saved data is
        /// read back under the same keys.
        /// </summary>
        string oNewNameKey = "newType";
        string oPrevNameKey = "OldType";
        public int NewType
        {
            get { return oNewStyle; }
            set { oNewStyle = value; }
        }
        public override object Clone()
        {
            return new SetTypeCommand(_document);
        }
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            base.SerializeCommandData(cmdata);
            // Only missing keys are added, so a value the base call already stored under the same
            // name is kept.
            if (!cmdata.ContainsKey(oNewNameKey))
                cmdata.Add(oNewNameKey, oNewStyle.ToString());
            if (!cmdata.ContainsKey(oPrevNameKey))
                cmdata.Add(oPrevNameKey, oPrevStyle.ToString());
        }
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            base.DeserializeCommandData(cmdata);
            // Missing keys leave the current field values unchanged; on a fresh instance those
            // values are 0.
            if (cmdata.ContainsKey(oNewNameKey))
                oNewStyle = int.Parse(cmdata[oNewNameKey]);
            if (cmdata.ContainsKey(oPrevNameKey))
                oPrevStyle = int.Parse(cmdata[oPrevNameKey]);
        }
        public static string Key = "SetType";

    }

    #endregion
}
