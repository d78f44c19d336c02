using System;
using System.Windows.Forms;
using LanveRel.InformationSharing.Views.RenameView;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tests
{
    // The WinForms views of the dashboard, shown through the environment's frame manager (as their
    // callers show them) in a headless application under Xvfb, and driven as the user would.
    public class ViewsTests
    {
        /// <summary>A control of the view, by its field name.</summary>
        internal static T Find<T>(object view, string name) where T : class
        {
            for (var type = view.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (field != null) return (T)field.GetValue(view);
            }
            throw new MissingFieldException(view.GetType().Name, name);
        }

        internal static void Drive(Action<IFloatingView> driver)
        {
            ViewsTestViewHandler.DriverError = null;
            ViewsTestViewHandler.Driver = driver;
        }

        internal static void Check()
        {
            if (ViewsTestViewHandler.DriverError != null) throw new Exception("driver", ViewsTestViewHandler.DriverError);
        }

        // An environment of the tests' application whose window shows floating views in frames.
        internal static Environment NewEnvironment()
        {
            var app = SharingApp.Start();
            Environment env = null;
            app.Run(() =>
            {
                env = app.CreateEnvironment(PrismEnvironmentType.Author);
                ((Prism.Runtime.AES.Windows.EmptyEnvWindow)env.GetEnvironmentWindow()).ViewHandler = new ViewsTestViewHandler { Env = env };
            });
            return env;
        }

        // Shows a view modally on the application's thread, as its callers do.
        internal static PrismDialogResultArgs ShowModal(Environment env, Type view, params object[] args)
        {
            PrismDialogResultArgs result = null;
            SharingApp.Start().Run(() => result = env.FrameManager.ShowFloatingModal(view, args));
            return result;
        }

        // Job: rename (a widget title, a set, a measure) - the rename box returns the caption typed on OK.
        [Fact]
        public void RenameView_OkReturnsTheTypedCaption()
        {
            var env = NewEnvironment();
            Drive(view =>
            {
                Assert.Equal("Sales", Find<TextBox>(view, "oCaptionBox").Text);
                Find<TextBox>(view, "oCaptionBox").Text = "Revenue";
                Find<Button>(view, "oOkButton").PerformClick();
            });
            var result = ShowModal(env, typeof(RenameView),
                new RenameViewArgs("Sales", "Change widget title", "Rename Widget", null));
            Check();

            Assert.Equal(DialogResult.OK, result.DialogResult);
            Assert.Equal("Revenue", ((object[])result.ReturnValues)[0]);
        }

        // Error paths: an empty caption, a forbidden character or a caption the caller refuses keep OK
        // disabled and show why; Cancel returns no caption.
        [Fact]
        public void RenameView_RefusesEmptyForbiddenAndTakenCaptions()
        {
            var env = NewEnvironment();
            string shownForEmpty = null;
            var args = new RenameViewArgs("Sales", "Change widget title", "Rename Widget", (sender, e) =>
            {
                if (e.NewCaption == "Costs") { e.Cancel = true; e.ErrorMsg = "taken"; }
            });
            args.IsValidatingOnTextChange = true;
            Drive(view =>
            {
                var box = Find<TextBox>(view, "oCaptionBox");
                var ok = Find<Button>(view, "oOkButton");
                box.Text = "";
                Assert.False(ok.Enabled);
                shownForEmpty = Find<DevComponents.DotNetBar.LabelX>(view, "_alreadyExistsLbl").Text;
                box.Text = "a[b]";
                Assert.False(ok.Enabled);
                box.Text = "Costs";
                Assert.False(ok.Enabled);
                box.Text = "Margin";
                Assert.True(ok.Enabled);
                Find<Button>(view, "oCancelButton").PerformClick();
            });
            var result = ShowModal(env, typeof(RenameView), args);
            Check();

            Assert.Contains("Caption must be non-empty", shownForEmpty);
            Assert.Equal(DialogResult.Cancel, result.DialogResult);
            Assert.Null(result.ReturnValues);
        }

        // Job: rich text / markup editing - the markup editor returns the text typed, its line breaks as <br></br>.
        [Fact]
        public void MarkupEditor_OkReturnsTheTextAsMarkup()
        {
            var env = NewEnvironment();
            var args = new LanveRel.InformationSharing.Views.MarkupEditorView.Args { Text = "Sales", FormCaption = "Edit Title" };
            Drive(view =>
            {
                Assert.Equal("Sales", Find<TextBox>(view, "_tbox").Text);
                Find<TextBox>(view, "_tbox").Text = "Sales" + System.Environment.NewLine + "by region";
                Find<Button>(view, "_ok").PerformClick();
            });
            var result = ShowModal(env, typeof(LanveRel.InformationSharing.Views.MarkupEditorView), args);
            Check();

            Assert.Equal(DialogResult.OK, result.DialogResult);
            Assert.Equal("Sales<br></br>by region", args.Text);
        }

        // Job: schedule an automatic refresh - the schedule picker stores the type and time chosen on OK.
        [Fact]
        public void SchedulePicker_OkStoresTheChosenSchedule()
        {
            var env = NewEnvironment();
            var args = new LanveRel.InformationSharing.Tools.ScheduledActions.SchedulePickerViewArgs(
                Prism.Runtime.AES.Managers.Timelines.ScheduleInfoBase.ScheduleTypes.INTERVALS, true, 0, 1, 0, 0, 1,
                default(Prism.Runtime.AES.Managers.Timelines.ScheduleDayOfWeek.DAYS_OF_WEEK), "Refresh", "Schedule the refresh");
            Drive(view =>
            {
                Assert.True(Find<RadioButton>(view, "rdBtnIntervals").Checked);
                Find<RadioButton>(view, "rdBtnHourOfDay").Checked = true;
                dynamic picker = Find<Control>(view, "hourOfDayPicker");
                picker.Hour = 7;
                picker.Minute = 30;
                Find<Button>(view, "btnOK").PerformClick();
            });
            var result = ShowModal(env, typeof(LanveRel.InformationSharing.Tools.ScheduledActions.SchedulePickerView), args);
            Check();

            Assert.Equal(DialogResult.OK, result.DialogResult);
            Assert.Equal(Prism.Runtime.AES.Managers.Timelines.ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY, args.ScheduleType);
            Assert.Equal(7, args.Hour);
            Assert.Equal(30, args.Minute);
            Assert.True(args.Enabled);
        }

    }
}
