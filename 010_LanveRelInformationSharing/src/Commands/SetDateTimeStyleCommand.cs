/*
 * Finds the time dimension behind the grid's current selection and opens the date-time formatting
 * dialog for it. ExecutionBody reads the document as a MemberRangesDocument and checks dimension
 * ranges first, then member ranges, then field ranges, using only the first kind that is not
 * empty. It then passes the dimension, the parent grid document and the report's date format and
 * culture to a floating modal dialog. Undo is recorded, but the UI flag is off.
 */
using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute("SetDateTimeStyle", true, true)]
    public class SetDateTimeStyleCommand : DocCommand
    {
        public SetDateTimeStyleCommand(IContext document)
            : base(document)
        {
            SupportUndo = true;
            SupportUI = false;
        }

        public SetDateTimeStyleCommand(IContext document, object[] args) 
            : base(document, args)
        {
            SupportUndo = true;
            SupportUI = false;
        }

        public override void ExecutionBody() // the commands operations for this command
        {
            MemberRangesDocument memDocument = this.Document as MemberRangesDocument;
            Prism.Libraries.QuestionComposition.Data.IDimension dimension = null;
            // Only the first dimension range counts, because the loop breaks on its first pass.
            if (memDocument.DimensionRanges.Count > 0)
            {
                for (int count = 0; count < memDocument.DimensionRanges.Count; count++)
                {
                    dimension = (memDocument.DimensionRanges[count] as LanveRel.GridServices.DimensionRange).Dimensionality;
                    break;
                }

            }
            else if (memDocument.MemberRanges.Count > 0)
            {
                // The first member with date-time info supplies its parent dimension, read through
                // a cast to IMemberExpression. If no member has that info, dimension stays null.
                Prism.Libraries.QuestionComposition.Data.IMember dimOrHie;
                for (int count = 0; count < memDocument.MemberRanges.Count; count++)
                {
                    dimOrHie = (memDocument.MemberRanges[count] as LanveRel.GridServices.MemberRange).Member;

                    if (dimOrHie.HasDateTimeInfo)
                    {
                        dimension = ((Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression) dimOrHie).ParentDimension;
                        break;
                    }

                }
                
               
            }
            else if (memDocument.FieldRanges.Count > 0)
            {
                FieldRange fieldRange = null;
                for (int count = 0; count < memDocument.FieldRanges.Count; count++)
                {

                    fieldRange = memDocument.FieldRanges[count] as LanveRel.GridServices.FieldRange;
                    // A DimensionFieldRange gives its own Dimensionality, and another range with a
                    // parent field range gives the parent's. Ranges with neither are passed over.
                    if (fieldRange is DimensionFieldRange)
                    {
                        dimension = (fieldRange as DimensionFieldRange).Dimensionality;
                        break;
                    }
                    else if (fieldRange.ParentFieldRange != null)
                    {
                        dimension = fieldRange.ParentFieldRange.Dimensionality;
                        break;
                    }
                }

            }


            // The dialog gets these four values in this order, and dimension may be null when no
            // range supplied one. Parent must be a GridDocument.
            var argsArray = new object[4] { dimension, memDocument.Parent as GridDocument, (memDocument.Parent as GridDocument).Report.Appearance.DateFormatInfo, (memDocument.Parent as GridDocument).Report.Appearance.DateCultureInfo };
            _env.FrameManager.ShowFloatingModal("LanveRel.InformationSharing.Dialogs.DateTimeFormattingControl", argsArray);
        }

        public override object Clone()
        {
            return new SetDateTimeStyleCommand(_document);
        }
    }
}
