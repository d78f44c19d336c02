/*
 * Drives the new-document welcome page as a series of slide transitions between named pages inside
 * transitionPanel, while the view model taken from the DataContext does the actual document
 * creation through its commands. The DataContext is copied into the read-only Model property,
 * whose change callback moves the build event subscriptions from the old model to the new one.
 * Three lazily created 'next' commands and one 'cancel' command read the page selections held in
 * dependency properties, call view-model commands and pick the next page. The two wizard paths
 * first slide to a loading page and finish their work in that transition's completion callback.
 * Static converters turn enum selections into button labels, tooltips and per-option booleans for
 * radio-style bindings, and map checked states back into a selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.ObjectModel;

using System.Windows.Controls;
using System.Linq;

using Prism.Dravovex;
using Prism.Dravovex.Controls;

using LanveRel.Abacus.UI.Diagram;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Documents;

using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using Prism.Runtime.Common.Resources.Branding;

using IO = System.IO;
using ICommand = System.Windows.Input.ICommand;

namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
   /// <summary>
   /// Interaction logic for NewDocumentView.xaml
   /// </summary>
   public partial class NewDocumentView : UserControl
   {

      #region Last build message

      /// <summary>
      /// Last build message provider
      /// </summary>
      public static readonly GenericConverter<PublishSessionEntryBase, string> LastBuildMessageProvider = new GenericConverter<PublishSessionEntryBase, string>((args) =>
                                                                                                                                                             {
                                                                                                                                                                // Null means no log entry has arrived yet, so the
                                                                                                                                                                // binding shows the 'preparing' text instead of
                                                                                                                                                                // nothing.
                                                                                                                                                                if (args.Value == null)
                                                                                                                                                                   return WelcomeResources.RenneTia_Build_Preparing;

                                                                                                                                                                // Only a PublishSessionLogEntry supplies a title
                                                                                                                                                                // here; any other PublishSessionEntryBase subtype
                                                                                                                                                                // falls through to null, so the bound text is left
                                                                                                                                                                // empty for it.
                                                                                                                                                                var peLog = args.Value as PublishSessionLogEntry;
                                                                                                                                                                if (peLog != null)
                                                                                                                                                                   return peLog.Title;

                                                                                                                                                                return null;
                                                                                                                                                             });

      #endregion


      /// <summary>
      /// Registered read-only, so only this class holds the key: bindings and outside code can read
      /// Model, but only the private setter can write it. HandleModelChanged runs on each change of
      /// value, starting from the null default.
      /// </summary>
      public static readonly DependencyPropertyKey ModelPropertyKey = DependencyProperty.RegisterReadOnly("Model", typeof(NewDocumentViewModel), typeof(NewDocumentView), new PropertyMetadata(null, HandleModelChanged));

      /// <summary>
      /// Public identifier used by GetValue and by bindings; writing the value needs
      /// ModelPropertyKey instead.
      /// </summary>
      public static readonly DependencyProperty ModelProperty = ModelPropertyKey.DependencyProperty;

      /// <summary>
      /// Keeps this view subscribed to one model's build events at a time. Without the unhook step,
      /// a replaced model would still start transitions and stop the build timer on this view.
      /// </summary>
      static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var view = (NewDocumentView)d;

         var oldModel = (NewDocumentViewModel)e.OldValue;
         // OldValue is null on the first assignment, when there is nothing to unhook.
         if (oldModel != null)
         {
            oldModel.BuildRenneTiaCommand.BeforeExecution -= view.HandleBeforeBuildRenneTiaExecuted;
            oldModel.RetartRenneTiaCommand.Executed -= view.HandleRenneTiaCreated;
            oldModel.BuildCompleted -= view.HandleRenneTiaBuildCompleted;
         }
         var newModel = (NewDocumentViewModel)e.NewValue;
         // A null new value, as when the DataContext is cleared, leaves the view with no
         // subscriptions at all.
         if (newModel != null)
         {
            // These three subscriptions mirror the three removals above; an event hooked here must
            // also be unhooked there, or the old model keeps a reference to this view.
            newModel.BuildRenneTiaCommand.BeforeExecution += view.HandleBeforeBuildRenneTiaExecuted;
            newModel.RetartRenneTiaCommand.Executed += view.HandleRenneTiaCreated;
            newModel.BuildCompleted += view.HandleRenneTiaBuildCompleted;
         }
      }

      /// <summary>
      /// Interactive process
      /// </summary>
      public NewDocumentViewModel Model
      {
         get { return (NewDocumentViewModel)GetValue(NewDocumentView.ModelProperty); }
         // Private setter: the only writer is OnPropertyChanged, which copies the DataContext
         // here.
         private set { SetValue(NewDocumentView.ModelPropertyKey, value); }
      }


      public NewDocumentView()
      {
         // Builds the XAML tree that creates transitionPanel, buildTimer and
         // mainPageDatasourceCombo, which the members below use; Model stays null until a
         // DataContext arrives.
         InitializeComponent();
      }


      #region Transitions

      /// <summary>
      /// Runs a slide transition to the named page
      /// </summary>
      void RunTransitionTo(string name, SlideDirection direction)
      {
         // Default form: source and target both fade and slide, and nothing is called when the
         // transition finishes.
         RunTransitionTo(name, direction, true, false, true, true, null);
      }

      /// <summary>
      /// Runs a slide transition to the named page; the handler (if any) is invoked once the transition completes
      /// </summary>
      void RunTransitionTo(string name, SlideDirection direction, bool fadeSource, bool slideSource, bool fadeTarget, bool slideTarget, Action<TransitionBase> completedHandler)
      {
         // A new transition object is made on each call, so each call owns its own Tag and
         // Completed subscription and two transitions never share a callback.
         var transition = new SlideTransition();
         transition.Direction = direction;
         transition.TargetName = name;
         transition.FadeSource = fadeSource;
         transition.FadeTarget = fadeTarget;
         transition.SlideSource = slideSource;
         transition.SlideTarget = slideTarget;

         // The handler travels in Tag because HandleTransitionEnded is a shared EventHandler that
         // only receives the transition as sender; Completed is hooked only when there is
         // something to call.
         if (completedHandler != null)
         {
            transition.Tag = completedHandler;
            transition.Completed += HandleTransitionEnded;
         }

         // The panel performs the animation; TargetName must match a page name declared in the
         // XAML, such as 'wizardLoad' or 'mainPage'.
         transitionPanel.RunTransitionCommand.Execute(transition);
      }

      /// <summary>
      /// Runs once for each transition that was given a completion handler, and only for those.
      /// </summary>
      void HandleTransitionEnded(object sender, EventArgs e)
      {
         var transition = (TransitionBase)sender;
         // Unhooked before the handler runs, so a handler that starts another transition, as both
         // AddTables callbacks do, never finds this one still subscribed.
         transition.Completed -= HandleTransitionEnded;
         ((Action<TransitionBase>)transition.Tag)(transition);
         // Clearing Tag drops the reference to the handler delegate once it has run.
         transition.Tag = null;
      }

      #endregion


      /// <summary>
      /// The view model arrives only as DataContext; mirroring it into Model triggers
      /// HandleModelChanged, which rewires the event subscriptions.
      /// </summary>
      protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
      {
         base.OnPropertyChanged(e);

         // The cast passes null through, which clears Model; a non-null DataContext of another
         // type throws InvalidCastException here.
         if (e.Property == FrameworkElement.DataContextProperty)
            Model = (NewDocumentViewModel)e.NewValue;
      }


      #region Build

      void HandleRenneTiaCreated(GenericCommand command, GenericCommandExecutedArgs args)
      {
      }

      /// <summary>
      /// Runs before the model's build command executes, so the timer starts and the build page
      /// slides in while the build itself is in progress; HandleRenneTiaBuildCompleted switches the
      /// timer off again.
      /// </summary>
      void HandleBeforeBuildRenneTiaExecuted(GenericCommand command, GenericCommandBeforeExecutionArgs args)
      {
         buildTimer.IsRunning = true;
         RunTransitionTo("renneTiaBuild", SlideDirection.Forward);
      }

      /// <summary>
      /// Raised by the model's BuildCompleted event; the timer is stopped on both the error and the
      /// success outcome.
      /// </summary>
      void HandleRenneTiaBuildCompleted(object sender, EventArgs e)
      {
         buildTimer.IsRunning = false;

         // LastGeneratedView is the only thing read to judge the build: null means no view was
         // produced and the error page is shown, otherwise the success page.
         if (Model.LastGeneratedView == null)
         {
            RunTransitionTo("rennetiaBuildError", SlideDirection.Forward);
            return;
         }

         RunTransitionTo("rennetiaBuildSuccess", SlideDirection.Forward);
      }

      #endregion


      #region 'Next' on main

      /// <summary>
      /// Provides the content of the 'next' labe; based on the current main page selection
      /// </summary>
      public static readonly GenericConverter<NewDocumentsViewMainPageSelection, String> MainPageNextContentProvider = new GenericConverter<NewDocumentsViewMainPageSelection, String>(args =>
                                                                                                                                                                                    {
                                                                                                                                                                                       // Blank and existing-datasource choices finish the
                                                                                                                                                                                       // wizard in one step, so they get 'finish' labels;
                                                                                                                                                                                       // the two choices that open further pages share the
                                                                                                                                                                                       // plain 'next' label. None and any other value give
                                                                                                                                                                                       // null.
                                                                                                                                                                                       switch (args.Value)
                                                                                                                                                                                       {
                                                                                                                                                                                          case NewDocumentsViewMainPageSelection.Blank:
                                                                                                                                                                                             return WelcomeResources.NewDocument_Blank_Finish;
                                                                                                                                                                                          case NewDocumentsViewMainPageSelection.FromExistingDatasource:
                                                                                                                                                                                             return WelcomeResources.NewDocument_ExistingDatasource_Finish;
                                                                                                                                                                                          case NewDocumentsViewMainPageSelection.FromNewRenneTia:
                                                                                                                                                                                          case NewDocumentsViewMainPageSelection.FromNewLiveConnection:
                                                                                                                                                                                             return WelcomeResources.NewDocument_Next;
                                                                                                                                                                                          default:
                                                                                                                                                                                             return null;
                                                                                                                                                                                       }
                                                                                                                                                                                    });

      /// <summary>
      /// Provides the tooltip of the 'Next' label; based on the current main page selection
      /// </summary>
      public static readonly GenericConverter<NewDocumentsViewMainPageSelection, String> MainPageNextTooltipProvider = new GenericConverter<NewDocumentsViewMainPageSelection, String>(args =>
                                                                                                                                                                                       {
                                                                                                                                                                                          // Unlike the label, each of the four choices has its
                                                                                                                                                                                          // own tooltip; None and any other value give null.
                                                                                                                                                                                          switch (args.Value)
                                                                                                                                                                                          {
                                                                                                                                                                                             case NewDocumentsViewMainPageSelection.Blank:
                                                                                                                                                                                                return WelcomeResources.NewDocument_Blank_FinishTooltip;
                                                                                                                                                                                             case NewDocumentsViewMainPageSelection.FromExistingDatasource:
                                                                                                                                                                                                return WelcomeResources.NewDocument_ExistingDatasource_FinishTooltip;
                                                                                                                                                                                             case NewDocumentsViewMainPageSelection.FromNewRenneTia:
                                                                                                                                                                                                return WelcomeResources.NewDocument_MainPageToRenneTiaNextTooltip;
                                                                                                                                                                                             case NewDocumentsViewMainPageSelection.FromNewLiveConnection:
                                                                                                                                                                                                return WelcomeResources.NewDocument_MainPageToLiveConnectionNextTooltip;
                                                                                                                                                                                             default:
                                                                                                                                                                                                return null;
                                                                                                                                                                                          }
                                                                                                                                                                                       });

      /// <summary>
      /// Radio-style pair: the first lambda is true only when the selection is
      /// FromExistingDatasource; the second maps a checked state back to that value and an
      /// unchecked state to None. For example, checking the option sets the selection to
      /// FromExistingDatasource, and unchecking it sets None.
      /// </summary>
      public static readonly GenericConverter<NewDocumentsViewMainPageSelection, bool> MainPageSelectionToExistingConnectionProvider = new GenericConverter<NewDocumentsViewMainPageSelection, bool>(arg => arg.Value == NewDocumentsViewMainPageSelection.FromExistingDatasource,
                                                                                                                                                                                                   arg => arg.Value ? NewDocumentsViewMainPageSelection.FromExistingDatasource : NewDocumentsViewMainPageSelection.None);
      /// <summary>
      /// Same pattern for FromNewRenneTia; the two converters that follow repeat it for
      /// FromNewLiveConnection and Blank.
      /// </summary>
      public static readonly GenericConverter<NewDocumentsViewMainPageSelection, bool> MainPageSelectionToNewRenneTiaProvider = new GenericConverter<NewDocumentsViewMainPageSelection, bool>(arg => arg.Value == NewDocumentsViewMainPageSelection.FromNewRenneTia,
                                                                                                                                                                                              arg => arg.Value ? NewDocumentsViewMainPageSelection.FromNewRenneTia : NewDocumentsViewMainPageSelection.None);
      public static readonly GenericConverter<NewDocumentsViewMainPageSelection, bool> MainPageSelectionToNewLiveConnectionProvider = new GenericConverter<NewDocumentsViewMainPageSelection, bool>(arg => arg.Value == NewDocumentsViewMainPageSelection.FromNewLiveConnection,
                                                                                                                                                                                                  arg => arg.Value ? NewDocumentsViewMainPageSelection.FromNewLiveConnection : NewDocumentsViewMainPageSelection.None);
      public static readonly GenericConverter<NewDocumentsViewMainPageSelection, bool> MainPageSelectionToBlankProvider = new GenericConverter<NewDocumentsViewMainPageSelection, bool>(arg => arg.Value == NewDocumentsViewMainPageSelection.Blank,
                                                                                                                                                                                      arg => arg.Value ? NewDocumentsViewMainPageSelection.Blank : NewDocumentsViewMainPageSelection.None);

      /// <summary>
      /// 'next' execution
      /// </summary>
      /// <remarks>
      /// the actual work is delegated to the view model.  this merely runs transitions, because that 
      /// is how WPF-specific stuff should be done
      /// </remarks>
      object MainPageNext_ExecutionBody(object args)
      {
         // Blank and existing-datasource choices hand off straight to view-model commands; the
         // other two move on to further pages. None matches no case and does nothing.
         switch (Model.MainPageSelection)
         {
            case NewDocumentsViewMainPageSelection.Blank:
               Model.NewBlankDocumentCommand.Execute(null);
               break;
            case NewDocumentsViewMainPageSelection.FromExistingDatasource:
               // The combo's SelectedItem is cast to DataSourceDocument; MainPageNext_CanExecute
               // keeps this branch disabled while nothing is selected.
               Model.NewDocumentFromDatasource.Execute((DataSourceDocument)mainPageDatasourceCombo.SelectedItem);
               break;
            case NewDocumentsViewMainPageSelection.FromNewLiveConnection:
               // No view-model call is made yet: this path continues with
               // LiveConnectionNextCommand on the 'newLiveConnection' page.
               RunTransitionTo("newLiveConnection", SlideDirection.Forward);
               break;
            case NewDocumentsViewMainPageSelection.FromNewRenneTia:
               // RetartRenneTiaCommand runs first on both branches; only after it is
               // IsRenneTiaIntroSkipped read to choose between creating the document at once and
               // showing the intro page.
               Model.RetartRenneTiaCommand.Execute(null);
               if (Model.IsRenneTiaIntroSkipped)
                  Model.NewBlankDocumentWithRenneTiaEnvironmentCommand.Execute(null);
               else
                  RunTransitionTo("renneTiaIntro", SlideDirection.Forward);
               break;
         }

         return null;
      }

      /// <summary>
      /// Indicates whether the 'next' button should be enabled; based on the main page select and selected datasource (if an existing datasource selection is on).
      /// </summary>
      bool MainPageNext_CanExecute(object args)
      {
         // Keeps the button disabled before any DataContext has been set.
         if (Model == null)
            return false;

         // The single '|' operators evaluate every comparison, but the result is the same as with
         // '||'. The datasource case also needs a combo selection: FromExistingDatasource with
         // nothing picked gives false, and so does None.
         return Model.MainPageSelection == NewDocumentsViewMainPageSelection.FromNewRenneTia
                | Model.MainPageSelection == NewDocumentsViewMainPageSelection.FromNewLiveConnection
                | Model.MainPageSelection == NewDocumentsViewMainPageSelection.Blank
                | (Model.MainPageSelection == NewDocumentsViewMainPageSelection.FromExistingDatasource
                   && mainPageDatasourceCombo.SelectedItem != null);
      }

      /// <summary>
      /// the actual next button
      /// </summary>
      public ICommand MainPageNextCommand
      {
         get
         {
            // Created on first read and cached, so every binding gets the same command instance.
            return _mainPageNextCommand ?? (_mainPageNextCommand = new GenericCommand(MainPageNext_ExecutionBody, MainPageNext_CanExecute));
         }
      }
      /// <summary>
      /// Backing field for MainPageNextCommand; null until the property is first read.
      /// </summary>
      GenericCommand _mainPageNextCommand;

      #endregion


      #region next on live connections

      /// <summary>
      /// Gets the currently selected datasource on the 'new live connection' page
      /// </summary>
      public NewDocumentsLiveConnections LiveConnectionsPageSelection
      {
         get
         {
            return (NewDocumentsLiveConnections)GetValue(LiveConnectionsPageSelectionProperty);
         }
         set
         {
            SetValue(LiveConnectionsPageSelectionProperty, value);
         }
      }

      /// <summary>
      /// Defaults to None, which keeps LiveConnectionNextCommand disabled until an option is chosen
      /// through the LiveConnectionSelectionTo converters below.
      /// </summary>
      public static readonly DependencyProperty LiveConnectionsPageSelectionProperty =
          DependencyProperty.Register("LiveConnectionsPageSelection", typeof(NewDocumentsLiveConnections), typeof(NewDocumentView), new PropertyMetadata(NewDocumentsLiveConnections.None, HandleLiveConnectionsSelectionChanged));

      static void HandleLiveConnectionsSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var view = (NewDocumentView)d;
      }

      /// <summary>
      /// 'next' execution body
      /// </summary>
      object LiveConnectionNext_ExecutionBody(object args)
      {
         // Slides to the loading page without sliding the target in, and defers the real work to
         // LiveConnectionNext_ExecutionBody_AddTables until that transition completes.
         RunTransitionTo("wizardLoad", SlideDirection.Forward, true, true, true, false, LiveConnectionNext_ExecutionBody_AddTables);

         return null;
      }


      /// <summary>
      /// Runs the information source wizard for the selected provider and opens a document on the resulting datasource
      /// </summary>
      private void LiveConnectionNext_ExecutionBody_AddTables(TransitionBase t)
      {
         // Stays null for any selection that is not listed in the switch below, including None.
         string identifier = null;

         // Maps the page selection to the provider string put into the message; for example,
         // OLAP2005 becomes 'MSOlap9' and MySQL becomes 'MySql'.
         switch (LiveConnectionsPageSelection)
         {
            case NewDocumentsLiveConnections.Sql2000:
               identifier = "Sql";
               break;
            case NewDocumentsLiveConnections.Sql2005:
               identifier = "Sql2005";
               break;
            case NewDocumentsLiveConnections.Oracle:
               identifier = "Oracle";
               break;
            case NewDocumentsLiveConnections.MySQL:
               identifier = "MySql";
               break;
            case NewDocumentsLiveConnections.OLAP2000:
               identifier = "MSOlap8";
               break;
            case NewDocumentsLiveConnections.OLAP2005:
               identifier = "MSOlap9";
               break;
         }

         // Parameters for the 'ISW_CreateInfosource' message come from the shared Messenger and
         // get the chosen provider under the 'Provider' key before the message is executed.
         var cmd = Messenger.Instance.GetMessageParameters("ISW_CreateInfosource");
         cmd.SetValue("Provider", identifier);

         // The message runs against the model's Environment, and the result is handled in the
         // callback given here; the lambda reads Model when it runs, not when it is created.
         Messenger.Instance.ExecuteMessage(cmd, Model.Environment, (c, e) =>
         {
            var result = ((Message)c).Result;

            DataSourceDocument dsResult = null;
            // A usable result needs exactly one element; a null, empty or multi-item result leaves
            // dsResult null. For example, two returned documents count as failure.
            if (result != null && result.Length == 1)
            {
               // Takes the first DataSourceDocument among that document's children; a
               // non-InformationSourceDocument result or a document without such a child also
               // counts as failure.
               var doc = result[0] as InformationSourceDocument;
               if (doc != null)
                  dsResult = doc
                                .Children
                                .OfType<DataSourceDocument>()
                                .FirstOrDefault();
            }

            // When a datasource is found, the model creates the document from it; otherwise the
            // view slides back to the 'newLiveConnection' page.
            if (dsResult != null)
            {
               Model.NewDocumentFromDatasource.Execute(dsResult);
            }
            else
               RunTransitionTo("newLiveConnection", SlideDirection.Forward);
         });
      }

      /// <summary>
      /// Indcates whether the 'next' button should be enabled; based on the currently selected datasource on the 'new live connection' page
      /// </summary>
      bool LiveConnectionNext_CanExecute(object args)
      {
         // Enabled only once a provider option has been selected on the live connection page.
         return LiveConnectionsPageSelection != NewDocumentsLiveConnections.None;
      }

      /// <summary>
      /// the actual 'next' button
      /// </summary>
      public ICommand LiveConnectionNextCommand
      {
         get
         {
            // Lazily created and cached, like MainPageNextCommand.
            return _liveConnectionNextCommand ?? (_liveConnectionNextCommand = new GenericCommand(LiveConnectionNext_ExecutionBody, LiveConnectionNext_CanExecute));
         }
      }
      /// <summary>
      /// Backing field for LiveConnectionNextCommand; null until the property is first read.
      /// </summary>
      GenericCommand _liveConnectionNextCommand;

      #endregion


      #region rennetia connection next

      /// <summary>
      /// Gets the current selection on the connection page
      /// </summary>
      public NewDocumentsRenneTiaConnections RenneTiaPageSelection
      {
         get
         {
            return (NewDocumentsRenneTiaConnections)GetValue(RenneTiaPageSelectionProperty);
         }
         set
         {
            SetValue(RenneTiaPageSelectionProperty, value);
         }
      }

      /// <summary>
      /// Defaults to None; together with RenneTiaNext_CanExecute, this leaves 'next' enabled only
      /// if the model reports CanSkipRenneTiaProviderSelection.
      /// </summary>
      public static readonly DependencyProperty RenneTiaPageSelectionProperty =
          DependencyProperty.Register("RenneTiaPageSelection", typeof(NewDocumentsRenneTiaConnections), typeof(NewDocumentView), new PropertyMetadata(NewDocumentsRenneTiaConnections.None, HandleRenneTiaPageSelectionChanged));

      static void HandleRenneTiaPageSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var view = (NewDocumentView)d;
      }


      /// <summary>
      /// Each converter in this group follows the main-page pattern for one
      /// NewDocumentsLiveConnections member: true when that member is selected, with true
      /// converting back to the member and false to None.
      /// </summary>
      public static readonly GenericConverter<NewDocumentsLiveConnections, bool> LiveConnectionSelectionToSql2000Provider = new GenericConverter<NewDocumentsLiveConnections, bool>(arg => arg.Value == NewDocumentsLiveConnections.Sql2000,
                                                                                                                                                                                          arg => arg.Value ? NewDocumentsLiveConnections.Sql2000 : NewDocumentsLiveConnections.None);
      public static readonly GenericConverter<NewDocumentsLiveConnections, bool> LiveConnectionSelectionToMySQLProvider = new GenericConverter<NewDocumentsLiveConnections, bool>(arg => arg.Value == NewDocumentsLiveConnections.MySQL,
                                                                                                                                                                                         arg => arg.Value ? NewDocumentsLiveConnections.MySQL : NewDocumentsLiveConnections.None);
      public static readonly GenericConverter<NewDocumentsLiveConnections, bool> LiveConnectionSelectionToSql2005Provider = new GenericConverter<NewDocumentsLiveConnections, bool>(arg => arg.Value == NewDocumentsLiveConnections.Sql2005,
                                                                                                                                                                                          arg => arg.Value ? NewDocumentsLiveConnections.Sql2005 : NewDocumentsLiveConnections.None);
      public static readonly GenericConverter<NewDocumentsLiveConnections, bool> LiveConnectionSelectionToOracleProvider = new GenericConverter<NewDocumentsLiveConnections, bool>(arg => arg.Value == NewDocumentsLiveConnections.Oracle,
                                                                                                                                                                                        arg => arg.Value ? NewDocumentsLiveConnections.Oracle : NewDocumentsLiveConnections.None);
      public static readonly GenericConverter<NewDocumentsLiveConnections, bool> LiveConnectionSelectionToOLAP2000Provider = new GenericConverter<NewDocumentsLiveConnections, bool>(arg => arg.Value == NewDocumentsLiveConnections.OLAP2000,
                                                                                                                                                                                          arg => arg.Value ? NewDocumentsLiveConnections.OLAP2000 : NewDocumentsLiveConnections.None);
      public static readonly GenericConverter<NewDocumentsLiveConnections, bool> LiveConnectionSelectionToOLAP2005Provider = new GenericConverter<NewDocumentsLiveConnections, bool>(arg => arg.Value == NewDocumentsLiveConnections.OLAP2005,
                                                                                                                                                                                          arg => arg.Value ? NewDocumentsLiveConnections.OLAP2005 : NewDocumentsLiveConnections.None);


      /// <summary>
      /// Same pattern, bound to RenneTiaPageSelection.
      /// </summary>
      public static readonly GenericConverter<NewDocumentsRenneTiaConnections, bool> RenneTiaConnectionSelectionToSqlProvider = new GenericConverter<NewDocumentsRenneTiaConnections, bool>(arg => arg.Value == NewDocumentsRenneTiaConnections.Sql,
                                                                                                                                                                                        arg => arg.Value ? NewDocumentsRenneTiaConnections.Sql : NewDocumentsRenneTiaConnections.None);
      public static readonly GenericConverter<NewDocumentsRenneTiaConnections, bool> RenneTiaConnectionSelectionToMySQLProvider = new GenericConverter<NewDocumentsRenneTiaConnections, bool>(arg => arg.Value == NewDocumentsRenneTiaConnections.MySQL,
                                                                                                                                                                                          arg => arg.Value ? NewDocumentsRenneTiaConnections.MySQL : NewDocumentsRenneTiaConnections.None);
      public static readonly GenericConverter<NewDocumentsRenneTiaConnections, bool> RenneTiaConnectionSelectionToODBCProvider = new GenericConverter<NewDocumentsRenneTiaConnections, bool>(arg => arg.Value == NewDocumentsRenneTiaConnections.ODBC,
                                                                                                                                                                                          arg => arg.Value ? NewDocumentsRenneTiaConnections.ODBC : NewDocumentsRenneTiaConnections.None);
      public static readonly GenericConverter<NewDocumentsRenneTiaConnections, bool> RenneTiaConnectionSelectionToOracleProvider = new GenericConverter<NewDocumentsRenneTiaConnections, bool>(arg => arg.Value == NewDocumentsRenneTiaConnections.Oracle,
                                                                                                                                                                                           arg => arg.Value ? NewDocumentsRenneTiaConnections.Oracle : NewDocumentsRenneTiaConnections.None);
      public static readonly GenericConverter<NewDocumentsRenneTiaConnections, bool> RenneTiaConnectionSelectionToExcelProvider = new GenericConverter<NewDocumentsRenneTiaConnections, bool>(arg => arg.Value == NewDocumentsRenneTiaConnections.Excel,
                                                                                                                                                                                           arg => arg.Value ? NewDocumentsRenneTiaConnections.Excel : NewDocumentsRenneTiaConnections.None);
      public static readonly GenericConverter<NewDocumentsRenneTiaConnections, bool> RenneTiaConnectionSelectionToCSVProvider = new GenericConverter<NewDocumentsRenneTiaConnections, bool>(arg => arg.Value == NewDocumentsRenneTiaConnections.CSV,
                                                                                                                                                                                          arg => arg.Value ? NewDocumentsRenneTiaConnections.CSV : NewDocumentsRenneTiaConnections.None);
      public static readonly GenericConverter<NewDocumentsRenneTiaConnections, bool> RenneTiaConnectionSelectionToAccessProvider = new GenericConverter<NewDocumentsRenneTiaConnections, bool>(arg => arg.Value == NewDocumentsRenneTiaConnections.Access,
                                                                                                                                                                                           arg => arg.Value ? NewDocumentsRenneTiaConnections.Access : NewDocumentsRenneTiaConnections.None);
      /// <summary>
      /// The Skip button maps to None in both directions. Checking it selects None, which
      /// RenneTiaNext treats as going straight to the build page.
      /// </summary>
      public static readonly GenericConverter<NewDocumentsRenneTiaConnections, bool> RenneTiaConnectionSelectionToNoneProvider = new GenericConverter<NewDocumentsRenneTiaConnections, bool>(arg => arg.Value == NewDocumentsRenneTiaConnections.None,
                                                                                                                                                                                          arg => arg.Value ? NewDocumentsRenneTiaConnections.None : NewDocumentsRenneTiaConnections.None);

      /// <summary>
      /// 'next'  execution
      /// </summary>
      /// <param name="args"></param>
      object RenneTiaNext_ExecutionBody(object args)
      {
         // With no provider selected, the wizard is skipped entirely and the page moves straight
         // to the build page. CanExecute permits this only when the model reports
         // CanSkipRenneTiaProviderSelection.
         if (RenneTiaPageSelection == NewDocumentsRenneTiaConnections.None)
            RunTransitionTo("postRenneTiaConnection", SlideDirection.Forward, true, true, true, true, null);
         else
            RunTransitionTo("wizardLoad", SlideDirection.Forward, true, true, true, false, RenneTiaNext_ExecutionBody_AddTables);

         return null;
      }

      /// <summary>
      /// Adds the entered tables to the rennetia and then runs the 'success' transition
      /// </summary>
      private void RenneTiaNext_ExecutionBody_AddTables(TransitionBase t)
      {
         // This callback is reached only for a non-None selection. The check keeps
         // AddRenneTiaTablesCommand from running with a null identifier if the callback is ever
         // reused.
         if (RenneTiaPageSelection != NewDocumentsRenneTiaConnections.None)
         {
            // Left null for any selection that is not listed in the switch below.
            string secondaryIdentifier = null;
            // Maps the cube source to the identifier passed to AddRenneTiaTablesCommand. Access
            // uses its own identifier string, which differs from the enum name.
            switch (RenneTiaPageSelection)
            {
               case NewDocumentsRenneTiaConnections.Sql:
                  secondaryIdentifier = "Sql";
                  break;
               case NewDocumentsRenneTiaConnections.Access:
                  secondaryIdentifier = "Access2007";
                  break;
               case NewDocumentsRenneTiaConnections.Oracle:
                  secondaryIdentifier = "Oracle";
                  break;
               case NewDocumentsRenneTiaConnections.MySQL:
                  secondaryIdentifier = "MySql";
                  break;
               case NewDocumentsRenneTiaConnections.ODBC:
                  secondaryIdentifier = "ODBC";
                  break;
               case NewDocumentsRenneTiaConnections.Excel:
                  secondaryIdentifier = "Excel";
                  break;
               case NewDocumentsRenneTiaConnections.CSV:
                  secondaryIdentifier = "CSV";
                  break;
            }
            // The command's object result is cast to a sequence of diagram element view models; a
            // non-null result of another type throws InvalidCastException here.
            var added = (IEnumerable<IDiagramElementViewModel>)Model.AddRenneTiaTablesCommand.Execute(secondaryIdentifier);
            // Null or an empty sequence means no tables were added, so the view slides back to the
            // 'newRenneTia' page and skips the final transition. Count() walks the whole sequence
            // to decide this.
            if (added == null || added.Count() == 0)
            {
               RunTransitionTo("newRenneTia", SlideDirection.Forward);
               return;
            }
         }
         // Reached once at least one table has been added, or directly when the selection is None;
         // slides backward to the page that follows the connection step.
         RunTransitionTo("postRenneTiaConnection", SlideDirection.Backward, true, true, true, true, null);
      }

      /// <summary>
      /// Allow 'next' when no connection type is selected; as a 'skip' of the intro screen
      /// </summary>
      bool RenneTiaNext_CanExecute(object args)
      {
         // For example, with the selection at None and CanSkipRenneTiaProviderSelection false,
         // 'next' is disabled; a null Model is treated the same as false.
         return RenneTiaPageSelection != NewDocumentsRenneTiaConnections.None || (Model != null && Model.CanSkipRenneTiaProviderSelection);
      }

      /// <summary>
      /// The 'next' button
      /// </summary>
      public ICommand RenneTiaNextCommand
      {
         get
         {
            // Lazily created and cached, like the other commands.
            return _renneTiaNextCommand ?? (_renneTiaNextCommand = new GenericCommand(RenneTiaNext_ExecutionBody, RenneTiaNext_CanExecute));
         }
      }
      /// <summary>
      /// Backing field for RenneTiaNextCommand; null until the property is first read.
      /// </summary>
      GenericCommand _renneTiaNextCommand;

      #endregion


      #region rennetia cancel

      /// <summary>
      /// The 'cancel' execution body
      /// </summary>
      /// <param name="args"></param>
      /// <returns></returns>
      object RenneTiaCancel_ExecutionBody(object args)
      {
         // When nothing would be lost, the view goes back without asking.
         bool goBack = true;

         // Only a RenneTia that already holds tables triggers a confirmation; a null RenneTia or
         // an empty table set goes straight back.
         if (this.Model.RenneTia != null && !this.Model.RenneTia.Model.Tables.IsEmpty)
         {
            // The question text is formatted with the brand name, and No is the default result, so
            // accepting the default keeps the user on the current page.
            var dlgResult = MessageBox.Show(BrandStringFormatter.Convert(WelcomeResources.NewDocument_RenneTiaIntro_Cancel, Brand.Brand_rennetia),
                                            WelcomeResources.NewDocument_RenneTiaIntro_CancelTitle,
                                            MessageBoxButton.YesNo,
                                            MessageBoxImage.Question,
                                            MessageBoxResult.No);
            // Only a No answer keeps the user here; any other result leads back to the main page.
            goBack = dlgResult != MessageBoxResult.No;
         }

         if (goBack)
         {
            // Slides back to the main choice page; this method does not itself touch the RenneTia
            // or its tables.
            this.RunTransitionTo("mainPage", SlideDirection.Backward);
         }

         return null;
      }


      /// <summary>
      /// The 'cancel' button
      /// </summary>
      public ICommand RenneTiaCancelCommand
      {
         get
         {
            // Created without a CanExecute delegate, unlike the three 'next' commands.
            return _renneTiaCancelCommand ?? (_renneTiaCancelCommand = new GenericCommand(RenneTiaCancel_ExecutionBody));
         }
      }
      /// <summary>
      /// Backing field for RenneTiaCancelCommand; null until the property is first read.
      /// </summary>
      GenericCommand _renneTiaCancelCommand;

      #endregion
   }
}
