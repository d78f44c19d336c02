using System.Collections.Generic;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Xunit;

namespace LanveRel.IntelliAppServices.Tests
{
    public class SettingsTests
    {
        // Job: Settings__Data__IntelliApp - the query settings of IntelliApps start from their declared defaults.
        [Fact]
        public void NewSettingsCarryTheDeclaredDefaults()
        {
            var s = Settings__Data__IntelliApp.Get<Settings__Data__IntelliApp>();
            Assert.Equal(SqlTableJoinType.Inner, s.QueryJoinType);
            Assert.Equal(100000, s.GlobalRowLimit);
            Assert.Equal(8, s.SimultaneousQueriesCount);
            Assert.Equal(10, s.Default_Query_PageSize);
            Assert.False(s.GlobalScopeQuery);
        }

        // GlobalRowLimit raises a change on every set; the query pool size only when it really changes.
        [Fact]
        public void OnlyTheRowLimitRaisesAChangeForAnEqualValue()
        {
            var s = Settings__Data__IntelliApp.Get<Settings__Data__IntelliApp>();
            var changed = new List<string>();
            s.PropertyChanged += (o, e) => changed.Add(e.PropertyName);
            s.GlobalRowLimit = s.GlobalRowLimit;
            s.SimultaneousQueriesCount = s.SimultaneousQueriesCount;
            Assert.Equal(new[] { "GlobalRowLimit" }, changed);
        }
    }
}
