/*
 * Window hosting the server preferences view. Its OK command applies the view model's changes and
 * closes the window only when the apply reports success. When the model says a server restart is
 * required, it first asks the user in a modal yes/no box. The answer is passed to
 * ApplyChangedCommand, which is run through ThreadTools.Run. A completion callback then checks the
 * stored result.
 */
using System.CodeDom.Compiler;
using System.Windows;
using LanveRel.Abacus.UI.Management.ViewModels;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Dravovex.Windows;
using Prism.Dravovex.Windows.Messaging;

namespace LanveRel.Abacus.UI.Management.Views
{
    public partial class ServerPreferencesWindow : WindowBase
    {
        #region members
        private GenericCommand _okCommand;
        public GenericCommand OKCommand
        {
            get
            {
                // Cached on first access. OK is available only while the hosted view has a model
                // whose ApplyChangedCommand can execute.
                return _okCommand ?? (_okCommand = new GenericCommand(o =>
                    {
                        // Holds the apply result and stays null until the apply delegate has run.
                        // The completion callback reads it.
                        object successfullyApplied = null;
                        // The model is captured up front, so the apply delegate works on the model
                        // that was current when OK was pressed.
                        ServerPreferencesVM viewModel = view.Model;
                        bool restartService = false;
                        if (view.Model.IsServerRestartRequired)
                        {
                            var args = new MessageCustomBoxArgs(ServerPreferences.message_serverRestartRequired_Title, ServerPreferences.message_serverRestartRequired, ButtonsWrapper.DefaultButtons.YesNo);
                            base.ShowChildDialog(new MessageCustomBox(args));
                            // The restart flag is set only if the Yes button was chosen. Closing
                            // the box without a button, or choosing No, leaves it false.
                            restartService = args.ResultButton != null && args.ResultButton.Name == ButtonsWrapper.DefaultButtons.ButtonYes.Name;
                        }
                        // The first argument names the work. The second runs ApplyChangedCommand
                        // with the restart flag and stores what it returns. The third acts on that
                        // stored result.
                        ThreadTools.Run("ServerPreferencesVM.ApplyChanges", () => successfullyApplied = viewModel.ApplyChangedCommand.Execute(restartService), () =>
                            {
                                // The window closes only if it is still loaded and the result is a
                                // boxed true. A result of false, null or any non-Boolean keeps it
                                // open.
                                if (IsLoaded && successfullyApplied is bool && ((bool)successfullyApplied))
                                {
                                    Close();
                                }
                            });
                        return null;
                    }, o => view.Model != null && view.Model.ApplyChangedCommand.CanExecute(null)));
            }
        }
        #endregion members

        #region c'tor
        public ServerPreferencesWindow()
        {
            this.InitializeComponent();
        }
        #endregion c'tor

        #region properties
        public ServerPreferencesView View
        {
            get { return view; }
        }
        #endregion properties
    }
}
