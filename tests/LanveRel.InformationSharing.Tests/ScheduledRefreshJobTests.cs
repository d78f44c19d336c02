using System;
using LanveRel.InformationSharing.Tools.ScheduledActions;
using Prism.Runtime.AES.Managers.Timelines;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class ScheduledRefreshJobTests
    {
        // Job: a dashboard's scheduled refresh runs and records when it ran, so the schedule
        // counts its next run from then.
        [Fact]
        public void ScheduledRefresh_RecordsItsRun()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = Dashboards.New(Dashboards.NewEnvironment(app));
                var action = new RefreshPrismDocumentAction(doc.GetEnvironment(), new ScheduleIntervals(0, 1, 0, 0), doc);
                DateTime before = DateTime.Now;
                action.Execute();
                Assert.True(action.LastExecutionTime >= before);
            });
        }
    }
}
