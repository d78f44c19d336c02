/*
 * Replaces a date combo on its page with a members combo box at the same location and size, fed
 * the same set, and then carries the date selection over to it. The add and the remove run inside
 * one chain command, and that chain is the only part of the switch kept for undo. The new
 * document's DID is stored so NewDocument can find it later. A state-only refresh runs on the new
 * combo at the end.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager, CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class SwitchToMembersCommand : DocCommand
    {
        public const string Key = "DateCombo_SwitchToMembers";

        /// <summary>
        /// DID of the combo created by the last execution. While it is null or empty, NewDocument
        /// returns null.
        /// </summary>
        private string _newDocId;

        public SwitchToMembersCommand(IContext document)
            : base(document)
        {
            if (!(document is DateComboDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(DateComboDocument));
            }
            SupportUndo = false;
            SupportUI = true;
        }

        public SwitchToMembersCommand(IContext document, object[] args) 
            : base(document, args)
        {
            if (!(document is DateComboDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(DateComboDocument));
            }
            SupportUndo = false;
            SupportUI = true;
        }

        public override void ExecutionBody()
        {
            _executedSilentrly = true;
            IntelliAppManagerDocument intelliapp = ((IIntelliApp)_document.Root).IntelliApp;

            PageDocument page = _document.Parent as PageDocument;
            DateComboDocument datecombo = Document as DateComboDocument;

            // Both sub-commands come from the page and are queued on the chain: first the add,
            // given the MembersComboBoxDocument type, then the remove, given the date combo's DID.
            // The sub-commands have undo off and the chain has it on, so a single undo step covers
            // the whole swap.
            ChainsCommand chain = page.CreateContextCommand("ChainsC") as ChainsCommand;

            AddElementCommand addelemcmd = ((PageDocument)datecombo.Parent).CreateContextCommand("AddElement") as AddElementCommand;
            addelemcmd.SupportUndo = false;
            addelemcmd.InitLocation = datecombo.Location;
            addelemcmd.InitSize = datecombo.Size;
            addelemcmd.InitElementData = datecombo.Set;
            chain.AddCommand(addelemcmd, typeof(MembersComboBoxDocument));

            RemoveElementsCommand rmelemcmd = ((PageDocument)datecombo.Parent).CreateContextCommand("RemoveElements") as RemoveElementsCommand;
            rmelemcmd.SupportUndo = false;
            rmelemcmd.CheckWithIntelliapp = false;
            chain.AddCommand(rmelemcmd, datecombo.DID);

            chain.SupportUndo = true;
            chain.Execute();

            // This is read only after the chain has executed the add command.
            this._newDocId = addelemcmd.NewDocument.DID;

            //create and set selection
            MembersComboBoxDocument newcombo = addelemcmd.NewDocument as MembersComboBoxDocument;

            // The selection is carried over only when the date combo has a non-empty tuple value
            // and at least one column dimension. Otherwise the new combo keeps the selection it
            // was created with.
            IntelliValue ivcur = datecombo.CurrentValue;
            if (ivcur != null)
            {
                if (ivcur.ValueAsTuple != null && ivcur.ValueAsTuple.IsEmpty == false)
                {
                    //create list of "day" members maintacting the selection
                    if (datecombo.GetDimensions(PanelType.Column)!= null && datecombo.GetDimensions(PanelType.Column).Count > 0)
                    {
                        ITimeDimension dtimecol = datecombo.GetDimensions(PanelType.Column)[0] as ITimeDimension;

                        // A range slicer on a time dimension becomes one day member per date, from
                        // FirstSelectedDate to LastSelectedDate inclusive. For example, the 1st to
                        // the 3rd gives three members and a multi-selection combo, while a single
                        // day keeps the default combo type. If the first date falls after the
                        // last, the selection is empty.
                        if (dtimecol != null && ivcur.ValueAsTuple[0].Slicer is RangeSlicer)
                        {
                            DateTime dtime0 = datecombo.FirstSelectedDate;
                            List<IMember> selmems = new List<IMember>();
                            for (;dtime0<=datecombo.LastSelectedDate; dtime0=dtime0.AddDays(1))
                            {
                                selmems.Add(Member.CreateDayMember(dtimecol, dtime0));
                            }

                            if (selmems.Count > 1)
                            {
                                newcombo.ComboType = ComboType.MultiSelection;
                            }
                            newcombo.CurrentSelection = new AssignableDictionary(selmems);
                        }
                        else if (ivcur.ValueAsTuple[0].Slicer is MemberSlicer)
                        {
                            newcombo.CurrentSelection = new AssignableDictionary(new IAssignable[] { ivcur.ValueAsTuple[0].Members.Members[0] });
                        }
                        else
                        {
                            newcombo.CurrentSelection = null;
                        }
                    }
                }
            }
            // The refresh runs in every case, even when no selection was copied.
            LanveRel.IntelliAppServices.RefreshCommand.ExecuteUpdateStateOnly(newcombo);
        }
        /// <summary>
        /// The document is looked up in the RDT by the stored DID on each access; no reference is
        /// held.
        /// </summary>
        public MembersComboBoxDocument NewDocument
        {
            get 
            {
                MembersComboBoxDocument retval = null;
                if (this._newDocId != null && !this._newDocId.Equals(string.Empty))
                {
                    retval = _env.RDT.FindDocument(_newDocId) as MembersComboBoxDocument;
                }
                return retval;
            }
        }

        public override object Clone()
        {
            // The clone does not carry _newDocId, so its NewDocument is null until the clone
            // itself has run.
            return new SwitchToMembersCommand(_document);
        }
    }
}
