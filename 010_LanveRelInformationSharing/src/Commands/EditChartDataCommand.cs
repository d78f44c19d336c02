/*
 * Defines the "EditChartData" command for chart documents with undo support off. It declares axis
 * and series lists, assigns them only null in this class, and its own body does nothing.
 */
using System;
using System.Collections;
using LanveRel.GridServices;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    #region Edit Chart Data

    [CommandSettings("EditChartData", true, true)]
    public class EditChartDataCommand : DocCommand
	{ 
		#region Data

        public const string key = "EditChartData";
        /// <summary>
        /// These lists are protected, so derived commands can fill them; both stay null unless a
        /// subclass assigns them.
        /// </summary>
        protected ArrayList oAxisList = null;
        protected ArrayList oSeriesList = null;
        #endregion
        public EditChartDataCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public EditChartDataCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
        }

        public override void ExecutionBody()
        {
        }

        public override Object Clone()
        {
			// The clone is a plain instance on the same document, with both lists null.
			return new EditChartDataCommand(_document);
        }
    }

    #endregion
}
