using System;
using System.Collections.Generic;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Managers.Timelines;
using Prism.Runtime.AES.Tools.XSAES;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Tests
{
    public class ManagerTests
    {
        [ListenToDocumentEvent("Prism.Runtime.AES.Tests.TestDoc")]
        class UpdateListener : DocumentListenerBase
        {
            public int Updates;
            public UpdateListener(Environment env) : base(env) { }
            public override void OnDocumentUpdated(IDocument source, ICommand command, EventArgs e) { Updates++; }
        }

        class FailOnceAction : TimedActionBase
        {
            public int Runs;
            public FailOnceAction() : base(null, new ScheduleIntervals(0, 0, 0, 1)) { }
            public override Result ExecutionBody()
            {
                if (++Runs == 1) throw new InvalidOperationException("first run fails");
                return Result.SUCCESS;
            }
        }

        // A listener that unregisters takes only itself out: the others of that document type
        // still hear of the commands run on it.
        [Fact]
        public void Unregistered_document_listener_leaves_the_other_listeners_notified()
        {
            var app = AESFrameworkTests.StartApp();
            Environment env = app.CreateEnvironment(PrismEnvironmentType.Authoring);
            var doc = (TestDoc)env.RDT.FindDocument("test.doc");
            var staying = new UpdateListener(env);
            var leaving = new UpdateListener(env);
            env.UnRegisterDocumentListener(leaving, typeof(TestDoc));

            new ToggleCommand(doc) { State = true }.Execute();

            Assert.Equal(1, staying.Updates);
            Assert.Equal(0, leaving.Updates);
        }

        // A timed action whose run throws is run again on the next call, not refused for good.
        [Fact]
        public void Timed_action_that_threw_runs_again()
        {
            var action = new FailOnceAction();
            Assert.Throws<InvalidOperationException>(() => action.Execute());
            Assert.Equal(TimedActionBase.Result.SUCCESS, action.Execute());
            Assert.Equal(2, action.Runs);
        }

        // A schedule on the 31st runs on the 31st of every 31-day month, also after a shorter month.
        [Fact]
        public void Day_of_month_schedule_keeps_the_31st_after_a_shorter_month()
        {
            DateTime month = DateTime.Now.AddMonths(12);
            while (DateTime.DaysInMonth(month.Year, month.Month) != 31) month = month.AddMonths(1);
            DateTime last = new DateTime(month.Year, month.Month, 1);

            DateTime next = new ScheduleDayOfMonth(31, 9, 0, 0).NextExecution(last);

            Assert.Equal(new DateTime(month.Year, month.Month, 31, 9, 0, 0), next);
        }

        // The object-path tool sets an environment setting: settings:<name>:<property>:<type;value>.
        [Fact]
        public void Object_path_sets_an_environment_setting()
        {
            var app = AESFrameworkTests.StartApp();
            Environment env = app.CreateEnvironment(PrismEnvironmentType.Authoring);
            var settings = app.SettingsManager.GetSettings<TestSettings>(env, "TestSettings");

            var result = Data.Process(env, "settings:TestSettings:Size:int;42");

            Assert.False(result.Terminated, result.Message);
            Assert.Equal(42, settings.Size);
        }
    }
}
