/*
 * Creates a widget of a requested element type and adds a set to it, inside the grid document that
 * this command is bound to. Execute stores the widget type and the two sets in fields, then calls
 * the base Execute. ExecutionBody reads those fields, so they must be set before the command runs.
 * The set is added through a separate AddSet command with undo turned off. That command targets
 * the panel of the widget's first panel range.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.GridServices;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("CreateBackgroundWidget", true, true)]
    public class CreateBackgroundWidgetCommand : DocCommand
    {
        public CreateBackgroundWidgetCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
        }

        public CreateBackgroundWidgetCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
        }

        /// <summary>
        /// These three fields are filled only by Execute(ElementTypes, Set, Set); they start out at
        /// their defaults on a command made through either constructor.
        /// </summary>
        ElementTypes newWidgetType;
        Set newWidgetSet;
        Set newBackgroundSet;
        public void Execute(ElementTypes newWidgetType, Set newWidgetSet,
            Set newBackgroundSet)
        {
            this.newWidgetType = newWidgetType;
            this.newWidgetSet = newWidgetSet;
            this.newBackgroundSet = newBackgroundSet;
            base.Execute();

        }

        public override void ExecutionBody()
        {
            IDocument container = (Document as GridDocument).Parent;
            if (container is SheetDocument)
            {
                SheetDocument parent = container as SheetDocument;
            }

            GridDocument newWidget = null;
            if (newWidgetType.Equals(ElementTypes.MembersComboBox))
            {
            }
            else if (newWidgetType.Equals(ElementTypes.ListBox))
            {
            }

            // The AddSet command comes from the widget's own context rather than this command's
            // document, so the set lands in the widget.
            AddSetCommand cmd = 
                newWidget.CreateContextCommand("AddSet")
                as AddSetCommand;
            cmd.SupportUndo = false;
            ReportPanel panel = (newWidget
                .Report.Matrix.PanelRanges[0] as PanelRange).Panel;
            cmd.SilentExecute(newWidgetSet, panel);
        }

        /// <summary>
        /// The clone gets only the document, so the widget type and sets stored by Execute are not
        /// copied over.
        /// </summary>
        public override object Clone()
        {
            return new CreateBackgroundWidgetCommand(_document);
        }

    }
}
