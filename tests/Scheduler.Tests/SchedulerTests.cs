/*
 * Tests the scheduler's schedule kinds, timed actions and timeline. CountingAction is the probe:
 * its body counts runs and can be made to throw, and its finish hook records each outcome and sets
 * an event that the tests wait on. Whether an action is due depends on its last run and its
 * schedule. The timeline runs due actions on its own timer unless BeginUpdate holds it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Scheduler;
using Xunit;

namespace Scheduler.Tests
{
    class CountingAction : TimedActionBase
    {
        public int Runs;
        public bool Fail;
        public readonly List<bool> Finished = new List<bool>();
        public readonly ManualResetEventSlim Ran = new ManualResetEventSlim();

        public CountingAction(string key) : base(key) { assembly = "Tests"; type = "CountingAction"; }

        protected override void ExecutionBody()
        {
            Runs++;
            if (Fail) throw new InvalidOperationException("body failed");
        }

        protected override void ExecutionFinished(bool executedSuccessfully)
        {
            // Records whether ExecutionBody finished without throwing. Ran lets a test block until
            // a run has ended.
            Finished.Add(executedSuccessfully);
            Ran.Set();
        }
    }

    public class ScheduleTests
    {
        [Fact]
        public void NextExecution_ForEachScheduleKind()
        {
            var last = new DateTime(2020, 1, 1, 10, 0, 0);
            // ScheduleIntervals(1, 2, 0, 30) is 1 day, 2 hours, 0 minutes and 30 seconds, so from
            // 10:00 on 1 Jan the next run is 12:00:30 on 2 Jan.
            Assert.Equal(last.AddHours(26).AddSeconds(30), new ScheduleIntervals(1, 2, 0, 30).NextExecution(last));

            var now = DateTime.Now;
            var hour = new ScheduleHourOfDay(3, 4, 5).NextExecution(now);
            Assert.Equal(new TimeSpan(3, 4, 5), hour.TimeOfDay);
            Assert.True(hour >= now && hour < now.AddDays(1));

            var week = new ScheduleDayOfWeek(ScheduleDayOfWeek.DAYS_OF_WEEK.MONDAY | ScheduleDayOfWeek.DAYS_OF_WEEK.FRIDAY, 9, 0, 0).NextExecution(now);
            Assert.Contains(week.DayOfWeek, new[] { DayOfWeek.Monday, DayOfWeek.Friday });
            Assert.True(week >= now && week < now.AddDays(8));

            var month = new ScheduleDayOfMonth(1, 0, 0, 0).NextExecution(now);
            // With day 1 at midnight, the next run falls on the first of the following month.
            Assert.Equal(new DateTime(now.Year, now.Month, 1).AddMonths(1), month);
        }

        [Fact]
        public void NextExecution_ClampsDayOfMonth_AndNoDayOfWeekNeverRuns()
        {
            var now = DateTime.Now;
            // Day 40 is clamped to the current month's last day. Counting from DateTime.MinValue,
            // the first date found is in the current month, so in a 30-day month it is the 30th.
            var clamped = new ScheduleDayOfMonth(40, 0, 0, 0).NextExecution(DateTime.MinValue);
            Assert.Equal(new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month)), clamped);

            // With no days selected no date qualifies, so the run is pushed out to
            // DateTime.MaxValue's date.
            Assert.Equal(DateTime.MaxValue.Date, new ScheduleDayOfWeek(ScheduleDayOfWeek.DAYS_OF_WEEK.NONEDAY, 1, 0, 0).NextExecution(now).Date);
            // An action without a schedule never reports itself as due.
            Assert.False(new CountingAction("no schedule").HasExpired);
        }

        [Fact]
        public void Xml_RoundTripsActionAndSchedule()
        {
            var action = new CountingAction("a")
            {
                LastExecutionTime = new DateTime(2021, 5, 6, 7, 8, 9),
                ScheduleInfo = new ScheduleDayOfWeek(ScheduleDayOfWeek.DAYS_OF_WEEK.TUESDAY | ScheduleDayOfWeek.DAYS_OF_WEEK.SUNDAY, 13, 14, 15)
            };
            var xml = action.GetXml();
            // The schedule kind is stored in an attribute, and LoadXml uses it to rebuild the
            // right schedule type.
            Assert.Equal("DAYS_OF_WEEK", (string)xml.Attribute("ScheduleInfoType"));

            var loaded = new CountingAction("b");
            loaded.LoadXml(xml);
            var schedule = Assert.IsType<ScheduleDayOfWeek>(loaded.ScheduleInfo);
            Assert.Equal(ScheduleDayOfWeek.DAYS_OF_WEEK.TUESDAY | ScheduleDayOfWeek.DAYS_OF_WEEK.SUNDAY, schedule.ScheduledDays);
            Assert.Equal(13, schedule.ScheduledHour);
            Assert.Equal(15, schedule.ScheduledSecond);
            Assert.Equal(action.LastExecutionTime, loaded.LastExecutionTime);
            Assert.Equal("Tests", loaded.assembly);
        }

        [Fact]
        public void Xml_IntervalScheduleRestartsCountingOnLoad()
        {
            var action = new CountingAction("a") { LastExecutionTime = new DateTime(2000, 1, 1), ScheduleInfo = new ScheduleIntervals(0, 1, 0, 0) };
            var loaded = new CountingAction("b");
            var before = DateTime.Now;
            // For an interval schedule, loading resets the last run to the load time, so a last
            // run in the year 2000 does not make the action due at once.
            loaded.LoadXml(action.GetXml());
            Assert.Equal(1, Assert.IsType<ScheduleIntervals>(loaded.ScheduleInfo).ScheduledHour);
            Assert.True(loaded.LastExecutionTime >= before);
            Assert.False(loaded.HasExpired);
        }
    }

    public class ActionTests
    {
        [Fact]
        public void Execute_RunsBodyAndMovesLastRun_FailureKeepsItDue()
        {
            var action = new CountingAction("a") { ScheduleInfo = new ScheduleIntervals(0, 1, 0, 0) };
            Assert.True(action.HasExpired);
            action.Execute();
            Assert.Equal(1, action.Runs);
            Assert.False(action.HasExpired);

            var failing = new CountingAction("f") { Fail = true, ScheduleInfo = new ScheduleIntervals(0, 1, 0, 0) };
            failing.Execute();
            // A throwing body reaches ExecutionFinished as false. The last run is left unchanged,
            // so the action stays due, and the running flag is cleared.
            Assert.Equal(new[] { false }, failing.Finished);
            Assert.True(failing.HasExpired);
            Assert.False(failing.IsRunning);
        }

        [Fact]
        public void SimulateExecution_MarksRunWithoutWork()
        {
            var action = new CountingAction("a") { ScheduleInfo = new ScheduleIntervals(0, 1, 0, 0) };
            // SimulateExecution moves the last run and reports success without calling the body.
            action.SimulateExecution();
            Assert.Equal(0, action.Runs);
            Assert.Equal(new[] { true }, action.Finished);
            Assert.False(action.HasExpired);
        }
    }

    public class TimelineTests
    {
        [Fact]
        public void Timeline_AddsLooksUpAndRemovesByKey()
        {
            using (var timeline = new Timeline())
            {
                var first = new CountingAction("k") { ScheduleInfo = new ScheduleIntervals(1, 0, 0, 0) };
                var second = new CountingAction("k") { ScheduleInfo = new ScheduleIntervals(2, 0, 0, 0) };
                timeline.AddAction(first);
                // Adding an action under a key that already exists replaces the earlier action, so
                // lookups return the second one.
                timeline.AddAction(second);
                TimedActionBase found;
                Assert.True(timeline.TryGet("k", out found));
                Assert.Same(second, found);
                Assert.Equal(second.NextExecutionTime, timeline.GetNextExecutionTime("k"));
                Assert.True(timeline.RemoveAction("k"));
                Assert.False(timeline.RemoveAction("k"));
                Assert.False(timeline.Exists("k"));
                Assert.Throws<KeyNotFoundException>(() => timeline.GetNextExecutionTime("k"));
            }
        }

        [Fact]
        public void Timeline_TickRunsDueActions_NotWhileUpdating()
        {
            using (var timeline = new Timeline())
            {
                var action = new CountingAction("due") { ScheduleInfo = new ScheduleIntervals(1, 0, 0, 0) };
                timeline.BeginUpdate();
                timeline.AddAction(action);
                // While the timeline is updating, the due action does not run for 6 seconds. After
                // EndUpdate it runs within 8 seconds, and only once.
                Assert.False(action.Ran.Wait(6000));
                timeline.EndUpdate();
                Assert.True(action.Ran.Wait(8000));
                Assert.Equal(1, action.Runs);
            }
        }
    }
}
