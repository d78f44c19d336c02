/*
 * Command that opens the welcome form as a registered subwindow owned by the environment's main
 * window. BeforeExecution cancels the run when a form named "Prism_Welcome_Form" is already owned,
 * so only one welcome form is shown at a time. ExecutionBody wraps WelcomePicture in a form,
 * subscribes to its FormClosing event, registers it with the main window and shows it. On closing,
 * the handler hides tooltips, unregisters the form, brings the main window back and unsubscribes
 * itself. Each stage resolves the main window again, reports through ErrorReporting.Assert and
 * returns if the main window is not an AppWindowBase.
 */
#region Using directives

using System;
using System.Windows.Forms;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Controls.Forms;
using Prism.Applications.Desktop.Common.AppWindow;

#endregion

namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
    #region ShowWelcomeViewCommand
    
    [CommandSettings(ShowWelcomeViewCommand.Key, true, false, false)]
    public class ShowWelcomeViewCommand : EnvCommand
    {
        /// <summary>
        /// The identifier under which the attribute above registers this command.
        /// </summary>
        public const string Key = "WelcomeView_Show";

        #region Constructors

        /// <summary>
        /// Create a new <see cref="ShowWelcomeViewCommand"/>.
        /// </summary>
        /// <param name="env"></param>
        public ShowWelcomeViewCommand(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            SupportUI = true;
        }

        #endregion

        #region Overriden

        /// <summary>
        /// Determines whether execution of the command should continue, after the automation layer has took action.
        /// Usually used to cancel execution.
        /// </summary>
        /// <param name="continueExecution"></param>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            // --- In debug, skip execution. ---
            if (CommonConstants.IsDebug)
            {
                // In debug builds this returns before base.BeforeExecution and before the
                // duplicate check, leaving continueExecution as the caller passed it.
                TestDataFormatting();
                return;
            }

            // --- Executes command base. --
            base.BeforeExecution(ref continueExecution);

            // --- Obtain environment main window. ---            
            AppWindowBase window = _env.GetEnvironmentWindow() as AppWindowBase;
            // The detail text is chosen in this order: closed, null, then wrong type. For example,
            // a plain Form as the main window gives "EnvironmentWindow is Form".
            if (window == null)
            {
                string details = "N/A";
                if (_env.Closed)
                {
                    details = "Environment is closed";
                }
                else if (_env.GetEnvironmentWindow() == null)
                {
                    details = "EnvironmentWindow is null";
                }
                else
                {
                    details = "EnvironmentWindow is " + _env.GetEnvironmentWindow().GetType().Name;
                }
                ErrorReporting.Assert(false, "ShowWelcomeViewCommand", "ExecutionBody", details);
                return;
            }

            // --- Check if window is already showing ---
            for (int i=0; i<window.OwnedForms.Length; ++i)
            {
                // Detection depends only on the owned form's Name being exactly this string.
                if (window.OwnedForms[i].Name.Equals("Prism_Welcome_Form"))
                {
                    // Setting this to false stops ExecutionBody from running, so a second welcome
                    // form is not opened.
                    continueExecution = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Execution main body.
        /// </summary>
        public override void ExecutionBody()
        {
            // --- Protect all block from exception. ---   
            ExceptionHandler guard = new ExceptionHandler("Command.ShowWelcomeViewCommand", true, true);

            // --- Obtain environment main window. ---            
            AppWindowBase window = _env.GetEnvironmentWindow() as AppWindowBase;
            // Same diagnostics as in BeforeExecution, because the window is resolved again here.
            if (window == null)
            {
                string details = "N/A";
                if (_env.Closed)
                {
                    details = "Environment is closed";
                }
                else if (_env.GetEnvironmentWindow() == null)
                {
                    details = "EnvironmentWindow is null";
                }
                else
                {
                    details = "EnvironmentWindow is " + _env.GetEnvironmentWindow().GetType().Name;
                }
                ErrorReporting.Assert(false, "ShowWelcomeViewCommand", "ExecutionBody", details);
                return;
            }
            //create the window
            TopLevelFormPrism welcome = WelcomePicture.WrapWithForm(window);
            // Assert returns the condition, so a null wrapper is reported and execution stops
            // before any event is subscribed.
            if (!ErrorReporting.Assert(welcome != null, "ShowWelcomeViewCommand", "ExecutionBody", "Wrapping form failed to created"))
            {
                return;
            }

            //attach to events of the new window
            welcome.FormClosing +=new FormClosingEventHandler(WelcomeForm_Closing);
            // The closing handler is attached before registration and before Show, so every shown
            // welcome form gets the matching cleanup.
            window.RegisterSubWindow(welcome);

            //Show the new window
            welcome.Show(_env.GetEnvironmentWindow());            
        }

        #endregion

        #region WelcomeForm

        /// <summary>
        /// Runs when the welcome form starts closing. Each precondition (an environment, a tooltip
        /// manager, an open environment, a Form sender) is asserted in turn, and any failure ends
        /// the handler without cleanup.
        /// </summary>
        private void WelcomeForm_Closing(object sender, FormClosingEventArgs e)
        {
            // --- Check some debug asserts. ---
            if (!ErrorReporting.Assert(_env != null, "ShowWelcomeViewCommand", "WelcomeForm_Closing", "Environment is null"))
            {
                return;
            }
            if (!ErrorReporting.Assert(_env.TooltipManager != null, "ShowWelcomeViewCommand", "WelcomeForm_Closing", "Environment has no tooltipManager"))
            {
                return;
            }
            if (!ErrorReporting.Assert(!_env.Closed, "ShowWelcomeViewCommand", "WelcomeForm_Closing", "Environment closed with WelcomeScreen"))
            {
                return;
            }
            Form WelcomeForm = sender as Form;
            if (!ErrorReporting.Assert(WelcomeForm != null, "ShowWelcomeViewCommand", "WelcomeForm_Closing", "Null form"))
            {
                return;
            }

            // --- Obtain environment main window. ---            
            AppWindowBase window = _env.GetEnvironmentWindow() as AppWindowBase;
            if (window == null)
            {
                string details = "N/A";
                if (_env.Closed)
                {
                    details = "Environment is closed";
                }
                else if (_env.GetEnvironmentWindow() == null)
                {
                    details = "EnvironmentWindow is null";
                }
                else
                {
                    details = "EnvironmentWindow is " + _env.GetEnvironmentWindow().GetType().Name;
                }
                ErrorReporting.Assert(false, "ShowWelcomeViewCommand", "WelcomeForm_Closing", details);
                return;
            }

            // --- Hide any tooltip in environment. ---
            _env.TooltipManager.Hide();

            // --- Remove form from main window collections. ---
            window.UnregisterSubWindow(WelcomeForm.GetHashCode());
            // Unregistering uses the form's hash code, and the form is also removed from the
            // window's owned forms. Either step can be done without the other.
            window.RemoveOwnedForm(WelcomeForm);

            // --- Show old window before exit. ---
            window.Show();
            // Show comes before Activate so the main window is visible when it takes focus.
            window.Activate();

            // --- Release window resources. ---
            WelcomeForm.FormClosing -= new FormClosingEventHandler(WelcomeForm_Closing);
            // The handler unsubscribes before hiding, so this form instance is not cleaned up
            // twice.
            WelcomeForm.Hide();
            // Lets pending window messages be processed before the handler returns.
            Application.DoEvents();
        }

        #endregion

        #region Implemenation

        /// <summary>
        /// Empty; its only caller is the debug branch of BeforeExecution.
        /// </summary>
        private void TestDataFormatting()
        {
        }

        #endregion
    }
    
    #endregion
}
