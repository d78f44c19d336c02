/*
 * Converts a Desktop sheet into a new web PrismDocument by running a migrator chosen by each
 * element's type, then rebuilding widget relationships between the migrated widgets. The static
 * constructor fills a shared registry from the Migrator attributes on this class, and MigrateSheet
 * reads that registry for every element. MigrateSheet duplicates the sheet into a temporary
 * environment, can reposition its elements, migrates them one by one, and copies their output
 * relations onto the new document. Whether it succeeds or throws, the temporary environment is
 * closed and the web document's Loading flag is cleared.
 */
namespace Prism.Service.Migration
{
  using System;
  using LanveRel.InformationSharing.Documents;
  using Prism.Runtime.AES;
  using Prism.Runtime.AES.Host;
  using LanveRel.InformationSharing;
  using LanveRel.IntelliAppServices;
  using LanveRel.IntelliAppServices.Collections;
  using LanveRel.IntelliAppServices.Relationships;
  using System.Collections.Generic;
  using System.Linq;
  using Prism.Runtime.Base.Properties;
  using LanveRel.IntelliAppServices.Data;

  using Dundas.Charting.WinControl;

  /// <summary>
  /// Contains methods to migrate Desktop Studio reports to Web formatting options.
  /// </summary>
  [Migrator(typeof(PanelMigrator))]
  [Migrator(typeof(MembersSearchMigrator))]
  [Migrator(typeof(PivotMigrator))]
  [Migrator(typeof(MembersComboMigrator))]
  [Migrator(typeof(StringBoxMigrator))]
  [Migrator(typeof(NumericBoxMigrator))]
  [Migrator(typeof(LabelMigrator))]
  [Migrator(typeof(ImageMigrator))]
  [Migrator(typeof(IndicatorMigrator))]
  [Migrator(typeof(GenericChartMigrator))]
  [Migrator(typeof(DateComboMigrator))]
  [Migrator(typeof(ActionMigrator))]
  [Migrator(typeof(CalendarMigrator))]
  [Migrator(typeof(ListMigrator))]
  public static class MigrationService
  {
    /// <summary>
    /// Keyed by each migrator's SourceType, so an element's exact runtime type must match a key;
    /// MigrateSheet throws KeyNotFoundException for an element type with no registered migrator.
    /// </summary>
    public static readonly Dictionary<System.Type, IWidgetMigrator> _registeredMigrators;
    public static readonly Version MinChartV2Version;

    static MigrationService()
    {
      _registeredMigrators = new Dictionary<Type, IWidgetMigrator>();
      MinChartV2Version = new Version(4, 4, 0, 0);
      AttachMigrators();
    }

    private static void AttachMigrators()
    {
      // Creates one migrator per Migrator attribute through its parameterless constructor; if two
      // migrators report the same SourceType, only one of them is kept.
      foreach (MigratorAttribute att in typeof(MigrationService).GetCustomAttributes(typeof(MigratorAttribute), false).Cast<MigratorAttribute>())
      {
        IWidgetMigrator migrator = (IWidgetMigrator)Activator.CreateInstance(att.MigratorType);
        _registeredMigrators[migrator.SourceType] = migrator;
      }
    }

    /// <summary>
    /// Migrates a Desktop sheet to a document that holds web-compatible elements.
    /// </summary>
    /// <param name="targetEnvironment">Environment where the new document will be created</param>
    /// <param name="desktopSheet">Sheet to migrate from</param>
    /// <returns>The migrated empty intelligence app (with no repeater pages).</returns>
    internal static PrismDocument MigrateSheet(Prism.Runtime.AES.Host.Environment targetEnvironment, SheetDocument desktopSheet, Version serverVersion)
    {
      PrismDocument webApp = null;

      ServiceEnvironment sourceEnvironment = null;

      try
      {
        sourceEnvironment = new ServiceEnvironment();
        // Later steps work on the sheet duplicated into a temporary environment, which the finally
        // block closes.
        desktopSheet = (SheetDocument)desktopSheet.DuplicateTo(sourceEnvironment);

        if (desktopSheet.SizeSettings.AutoSize)
        {
          // Finds the smallest Top and Left over all elements, then shifts every element so that
          // these become 24. For example, a smallest Top of 100 gives topEdge 76, so that element
          // moves to Top 24 and one at 130 moves to 54. With no elements, both loops do nothing.
          int topEdge = Int32.MaxValue;
          int leftEdge = Int32.MaxValue;

          foreach (var element in desktopSheet.Children.OfType<ElementDocument>())
          {
            if (element.Top < topEdge)
              topEdge = element.Top;

            if (element.Left < leftEdge)
              leftEdge = element.Left;
          }

          //Some padding
          topEdge -= 24;
          leftEdge -= 24;

          foreach (var element in desktopSheet.Children.OfType<ElementDocument>())
          {
            element.SetLocation(new System.Drawing.Point(element.Left - leftEdge, element.Top - topEdge), false);
          }
        }

        //Create document migration
        webApp = new PrismDocument(targetEnvironment);
        // Loading stays true while widgets and relationships are added and is reset in finally
        // even if migration throws; query-thread notification is also switched off for the build.
        webApp.Loading = true;
        webApp.IntelliApp.QueryManager.QueryThread.Notify = false;

        #region Create Sheet Migration

        var webSheet = new SheetDocument(webApp, desktopSheet.DID);
        webSheet.Title = desktopSheet.Title;
        webSheet.Name = desktopSheet.Name;

        //Temporary fix: Desktop Migration - not able to open some 7.3.5 migrated snapshots
        //we need to avoid duplicated keys (there's a clone of each color entry along the custom definitions (keyed by name)
        webSheet.Theme.CustomDefinitions.Clear();

        webSheet.ScopeContainer.AddSets(desktopSheet.ScopeContainer.Sets, JoinBehavior.Default, false);

        var dictInvalidMigrations = new Dictionary<string, bool>();

        foreach (var element in desktopSheet.Children.OfType<ElementDocument>())
        {
          IWidgetMigrator migrator = _registeredMigrators[element.GetType()];
          // On servers older than MinChartV2Version, a fresh ChartMigrator replaces the registered
          // GenericChartMigrator for this element.
          if (migrator is GenericChartMigrator && serverVersion < MinChartV2Version)
          {
            migrator = new ChartMigrator();
          }

          if (!migrator.CanMigrate(element))
          {
            // Elements that cannot be migrated are left out of the web sheet, and their DID is
            // recorded so that relationships from or to them are skipped below.
            dictInvalidMigrations[element.DID] = true;
          }
          else
          {
            webSheet.Children.Add((Prism.Runtime.AES.Documents.IDocument)migrator.Migrate(element, webSheet));
          }
        }
        #endregion Craete Sheet Migration

        IntelliAppManagerDocument desktopIntelliApp = desktopSheet.Parent.IntelliApp;

        //Create relationships
        foreach (ISelectionWidget webWidget in desktopSheet.Children.OfType<ISelectionWidget>())
        {
          // Reads each desktop widget's output relations from the desktop intelli app; a widget
          // with no outputs, or one that was not migrated, gets no relationship.
          WidgetRelationshipOutputCollection outputs = desktopIntelliApp.GetOutputRelations(webWidget);
          if (outputs == null || outputs.Count == 0 || dictInvalidMigrations.ContainsKey(webWidget.DID))
            continue;

          // The relationship's input is the web-sheet child found under the desktop widget's DID.
          var sourceWidget = webSheet.Children[webWidget.DID] as ISelectionWidget;
          var relationship = new WidgetToWidgetRelationship(sourceWidget);

          webApp.IntelliApp.WidgetRelationships.Add(relationship);

          foreach (WidgetRelationshipOutput output in outputs)
          {
            // Outputs whose target was not migrated are dropped; each remaining output points at
            // the web-sheet widget with the same key.
            if (dictInvalidMigrations.ContainsKey(output.Key))
              continue;

            IWidget destinationWidget = webSheet.Children[output.Key] as IWidget;
            IWidget outputDesktopWidget = output.OutputWidget(desktopSheet.GetEnvironment());
            relationship.Outputs.Add(new WidgetRelationshipOutput(destinationWidget));

            if (outputDesktopWidget is GridDocument)
            {
              // When the output target is a grid, the first desktop chart whose LinkedGridDocument
              // is that grid is found. The web-sheet widget under that chart's DID is added as an
              // extra output, unless the chart is the relationship's input or no such widget
              // exists.
              ChartDocument chart = desktopSheet.Children.OfType<ChartDocument>().FirstOrDefault(c => c.LinkedGridDocument == outputDesktopWidget);

              if (chart != null && !relationship.InputWidgetId.Equals(chart.DID))
              {
                IWidget newChart = webSheet.Children[chart.DID] as IWidget;

                if (newChart != null)
                {
                  relationship.Outputs.Add(new WidgetRelationshipOutput(newChart));
                }
              }
            }
          }
        }

      }
      finally
      {
        if (sourceEnvironment != null)
        {
          ApplicationInstance.Instance.CloseEnvironment(sourceEnvironment);
        }

        if (webApp != null)
        {
          webApp.Loading = false;
        }
      }

      // On normal completion webApp is non-null; any exception propagates after the cleanup above.
      return webApp;
    }

  }
}
