/*
 * Opens the sample dashboard on the engine thread through StudioHost.Run and saves it as a PDF in
 * a temp file. It then checks the PDF header and counts the page objects, and the finally block
 * deletes the file even when the job or an assertion fails.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Prism.StudioModel.Tests
{
    public class SaveAsPdfJobTests
    {
        // Job: a dashboard saved as PDF - tests/data/sales.psm (pages "Sales" and "Regions") gives a
        // PDF with one page per dashboard page.
        [Fact]
        public void SaveAsPdf_WritesOnePdfPagePerPage()
        {
            string sample = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../data/sales.psm"));
            // The N format gives 32 hex digits with no dashes, so each run writes to a file name
            // of its own.
            string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            try
            {
                StudioHost.Run(() =>
                {
                    using (var document = PSM.Open(sample))
                        document.SaveAsPdf(pdf);
                });
                string text = Encoding.ASCII.GetString(File.ReadAllBytes(pdf));
                Assert.StartsWith("%PDF", text);
                // The \b keeps /Pages, the page tree node, from matching, so two matches mean two
                // page objects.
                Assert.Equal(2, Regex.Matches(text, @"/Type\s*/Page\b").Count);
            }
            finally
            {
                File.Delete(pdf);
            }
        }
    }
}
