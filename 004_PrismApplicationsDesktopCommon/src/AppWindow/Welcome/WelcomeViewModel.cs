/*
 * Holds the Welcome screen's state and actions: the selected tab, whether the intro and app
 * selection are skipped, child view models for creating and opening documents, and a command that
 * hides the screen. The constructor builds both child view models with itself as parent and
 * attaches to SettingsService, and Dispose detaches before disposing the new-document model. The
 * XmlAttribute properties are marked for XML serialization as attributes. Hiding the screen
 * schedules a settings save one second later, and TryEmptyEnvironment runs the active document's
 * close command and reports whether it went through.
 */
#region Namespaces

using System;
using System.Xml.Serialization;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;

#endregion

namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    public class WelcomeViewModel : ViewModelBase<Runtime.AES.Host.Environment>, IDisposable
    {
        #region Constants

        /// <summary>
        /// Tab identifiers stored in SelectedTabName, compared by exact, case-sensitive string
        /// equality.
        /// </summary>
        private const string SamplesTabName = "samples";
        private const string HelpTabName = "help";
        private const string NewTabName = "new";
        private const string OpenTabName = "open";
        #endregion

        #region Fields
        private bool _isIntroSkipped;
        private bool _isAppSelectionSkipped;
        private GenericCommand _hideCommand;
        /// <summary>
        /// Starts on the samples tab until another value is set.
        /// </summary>
        private string _selectedTabName = SamplesTabName;
        #endregion

        #region Construction

        public WelcomeViewModel(Runtime.AES.Host.Environment env)
            : base(env)
        {
            NewDocumentViewModel = new NewDocumentViewModel(env, this);
            OpenDocumentsViewModel = new OpenDocumentsViewModel(env, this);
            SettingsService.Attach(this);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns true when no document is active; otherwise runs that document's
        /// ClosePrismDocument command and returns false if the execution was aborted, so callers
        /// can stop when the close is cancelled.
        /// </summary>
        internal bool TryEmptyEnvironment()
        {
            if (Environment.IntelliContext.ActiveEnvDocument == null)
            {
                return true;
            }

            var command = ((ContextDocument) Environment.IntelliContext.ActiveEnvDocument).CreateContextCommand("ClosePrismDocument");
            command.Execute();
            return !command.ExecutionAborted;
        }
        #endregion

        #region Properties

        public AppWindowBase EnvironmentWindow
        {
            get
            {
                return (AppWindowBase)Environment.GetEnvironmentWindow();
            }
        }

        [XmlAttribute]
        public string SelectedTabName
        {
            get
            {
                // Falls back to the open tab when new is selected but CanCreateNewDocument is
                // false; the getter rewrites the field without raising PropertyChanged.
                if (_selectedTabName == NewTabName && !CanCreateNewDocument)
                { _selectedTabName = OpenTabName; }

                return _selectedTabName;
            }
            set
            {
                if (value == _selectedTabName)
                {
                    return;
                }

                _selectedTabName = value;
                RaisePropertyChanged("SelectedTabName");
            }
        }

        public NewDocumentViewModel NewDocumentViewModel { get; private set; }

        public OpenDocumentsViewModel OpenDocumentsViewModel { get; private set; }

        public bool CanCreateNewDocument
        {
            get
            {
                return true;
            }
        }

        [XmlAttribute]
        public bool IsIntroSkipped
        {
            get { return _isIntroSkipped; }
            set
            {
                if (_isIntroSkipped == value)
                {
                    return;
                }

                _isIntroSkipped = value;
                RaisePropertyChanged("IsIntroSkipped");
            }
        }


        [XmlAttribute]
        public bool IsAppSelectionSkipped
        {
            get
            {
                return false;
            }
            set
            {
                // When RenneTias cannot be created, the stored flag is forced to true whatever
                // value is given.
                if (!NewDocumentViewModel.CanCreateRenneTias)
                {
                    value = true;
                }
                // Compared after any forced value, so a call whose value is overridden to match
                // the current flag raises no notification.
                if (_isAppSelectionSkipped == value)
                {
                    return;
                }

                _isAppSelectionSkipped = value;
                RaisePropertyChanged("IsAppSelectionSkipped");
            }
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            SettingsService.Dettach(this);
            NewDocumentViewModel.Dispose();
        }
        #endregion

        #region Commands
        public GenericCommand HideCommand
        {
            get
            {
                // Created on first access and then reused; the delegate hides the welcome view at
                // once and defers SettingsService.Save by one second through TimerService.
                return _hideCommand ?? (_hideCommand = new GenericCommand(o =>
                                                            {
                                                                EnvironmentWindow.IsWelcomeViewVisible = false;

                                                                TimerService.Run(TimeSpan.FromSeconds(1), t =>
                                                                {
                                                                    SettingsService.Save();
                                                                    return false;
                                                                });

                                                                return null;
                                                            }));
            }
        }
        #endregion
    }
}
