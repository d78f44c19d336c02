using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Runtime.AES.Documents;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    // Jobs of the dashboard's widget and filter documents.
    public class DocumentTests
    {
        // Job: a dashboard saved where the decimal sign is a point is opened where it is a comma:
        // the chart's selection comes back at the same values, as does one saved where it is
        // opened.
        [Fact]
        public void ChartSelection_SavedUnderOtherDecimalSign_OpensAtSameValues()
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(new PointF(2.5f, 10.25f), ReadSelectionEntry("<SelEntry P1X=\"2.5\" P1Y=\"10.25\" P2X=\"3.5\" P2Y=\"20.75\" Type=\"0\" />").StartPoint);
                Assert.Equal(new PointF(3.5f, 20.75f), ReadSelectionEntry("<SelEntry P1X=\"2,5\" P1Y=\"10,25\" P2X=\"3,5\" P2Y=\"20,75\" Type=\"0\" />").EndPoint);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        // Reads an entry as the chart selection reads each of its entries.
        static ChartSelectionEntry ReadSelectionEntry(string xml)
        {
            var reader = new XmlTextReader(new StringReader(xml));
            reader.Read();
            return new ChartSelectionEntry(null, reader);
        }

        // Job: a linked widget sends the grid a value that holds no members (a number): the grid
        // ignores it and keeps working, instead of failing on the missing tuple.
        [Fact]
        public void Grid_BackgroundValueWithoutMembers_IsIgnored()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = Dashboards.NewEnvironment(app);
                var doc = Dashboards.New(env);
                var pivot = Dashboards.AddWidget<PivotDocument>((SheetDocument)doc.Children[0], 0);

                pivot.UpdateInput(new IntelliValue(env, IntelliValueType.Double, 5.0), PanelType.Z);
            });
        }

        // Job: a criterion inserted at the top of a filter's group: the group's documents follow
        // the criteria order, so each document keeps its own criterion when the group is rebound,
        // and every document stays open in the environment.
        [Fact]
        public void FilterGroup_CriterionInsertedFirst_DocumentsFollowCriteriaOrder()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = Dashboards.NewEnvironment(app);
                var doc = Dashboards.New(env);
                var filter = new FilterDocument("Filter", (SheetDocument)doc.Children[0], Guid.NewGuid().ToString());
                OperatorBase first = FilterTools.DefaultMeasureCriteria, second = FilterTools.DefaultMeasureCriteria, inserted = FilterTools.DefaultMeasureCriteria;
                var and = new AndOperator();
                and.Parameters[0].Assign(first);
                var group = new CriteriaGroupDocument(and, filter, Guid.NewGuid().ToString());
                var firstDoc = (CriteriaDocument)group.Children[0];
                var secondDoc = group.AddCriteria(second, null);

                var insertedDoc = group.InsertCriteria(0, inserted, null);
                group.UpdateOperator(group.AndOperator);

                Assert.Same(inserted, insertedDoc.Operator);
                Assert.Same(first, firstDoc.Operator);
                Assert.Same(second, secondDoc.Operator);
                Assert.All(new[] { insertedDoc, firstDoc, secondDoc }, c => Assert.Same(c, env.RDT.GetDocument(c.DID)));
            });
        }
    }
}
