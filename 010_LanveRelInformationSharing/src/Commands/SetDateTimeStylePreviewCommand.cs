/*
 * Applies a date format, and a culture when one is given, to the grid report's appearance so the
 * choice can be previewed. Execute stores the dimension, format and culture and then runs the
 * command, which records no undo.
 */
using System;

using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute("SetDateTimeStylePreview", true, true)]
    public class SetDateTimeStylePreviewCommand : DocCommand
    {

        private Prism.Libraries.QuestionComposition.Data.IDimension timeDimension;
        private Prism.Runtime.Common.DateTime.DateFormatInfo dateInfo;
        private System.Globalization.CultureInfo cultureInfo;
        public SetDateTimeStylePreviewCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
            SupportUI = true;
        }

        public SetDateTimeStylePreviewCommand(IContext document, object[] args) 
            : base(document, args)
        {
            SupportUndo = false;
            SupportUI = true;
        }
        public void Execute(Prism.Libraries.QuestionComposition.Data.IDimension timeDimension, Prism.Runtime.Common.DateTime.DateFormatInfo dateInfo, System.Globalization.CultureInfo cultureInfo)
        {
            this.timeDimension = timeDimension;
            this.dateInfo = dateInfo;
            this.cultureInfo = cultureInfo;
            this.Execute();
        }
        public override void ExecutionBody() // the commands operations for this command
        {
            var report = (this.Document as GridDocument).Report;
            // An OLAP connection gets one format for the whole report, while other sources set it
            // for the given dimension only. timeDimension must not be null here.
            if (timeDimension.ParentDataSource.ParentConnection.IsOlap)
            {
                report.Appearance.SetTimeFormat(dateInfo);
            }
            else
            {
                report.Appearance.SetTimeFormat(timeDimension, dateInfo);
            }
            //Added it to faciliate setting DateCultureInfo
            if (cultureInfo == null) return;
            // A null culture returns before this line, so DateCultureInfo keeps its old value
            // while the format set above still applies.
            report.Appearance.DateCultureInfo = cultureInfo;
        }

        public override object Clone()
        {
            return new SetDateTimeStylePreviewCommand(_document);
        }
    }
}
