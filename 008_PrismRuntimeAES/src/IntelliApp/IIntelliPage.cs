using System;

namespace Prism.Runtime.AES.IntelliApp
{
    /// <summary>
    /// QuestionAndSheet is Sheet | Question (0x1 | 0x2 = 0x3), so flag tests for either one also
    /// match it.
    /// </summary>
    [Flags]
    public enum IntelliPageType
    {
        None = 0x000,
        Sheet = 0x0001,
        Question = 0x0002,
        QuestionAndSheet = 0x0003,
        // Other names callers use: the insert menu offers slicers on a question page (the
        // filters view adds them to the question) and widgets on a report page (a sheet).
        SheetPageType = Question,
        ReportPageType = Sheet
    }

    public interface IIntelliPage : Documents.IContext
    {
        IntelliPageType PageType { get; }
    }
}
