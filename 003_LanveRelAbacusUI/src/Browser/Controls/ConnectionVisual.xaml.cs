/*
 * A connection dialog that collects a descriptive name, a server address and a user, checks them
 * against lists of names already taken, and tests whether the server answers. Init fills the
 * fields and lists and stores the cancel and connected callbacks. Connect, from the button or the
 * Return key, creates a cloud manager and calls TestService, then either sets ErrorMessage, which
 * switches the control into error mode, or invokes ConnectedCallback. Escape and the Cancel button
 * invoke CancelCallback. The Connect command stays disabled until both text boxes hold text and
 * the name is not taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using LanveRel.Abacus.UI.Browser.Commands;

using Prism.Runtime.Base;
using Prism.Dravovex.Windows.Messaging;

using LanveRel.InformationSourceManager;
using RenneTia.Shared;
using Abacus;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Online;
using System.ServiceModel;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Dravovex.Windows;
using BrowserResources = LanveRel.Abacus.UI.Resources.Localized.Browser;

namespace LanveRel.Abacus.UI.Browser.Controls
{
	public partial class ConnectionVisual : UserControl
	{
		private ICommand _connectCommand;

		public ConnectionVisual()
		{
			this.InitializeComponent();

			//set focus
			this.txtBoxName.Focus();
			// Setting the control as its own DataContext lets the XAML bind directly to dependency
			// properties such as Server and ErrorMessage.
			this.DataContext = this;
		}

		#region properties

		// Using a DependencyProperty as the backing store for DescriptiveName.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty DescriptiveNameProperty = DependencyProperty.Register("DescriptiveName", typeof(string), typeof(ConnectionVisual));

		public string DescriptiveName
		{
			get
			{
				return (string)GetValue(DescriptiveNameProperty);
			}
			set
			{
				SetValue(DescriptiveNameProperty, value);
			}
		}

		// Using a DependencyProperty as the backing store for Server.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty ServerProperty = DependencyProperty.Register("Server", typeof(string), typeof(ConnectionVisual));
		public string Server
		{
			get
			{
				return (string)GetValue(ServerProperty);
			}
			set
			{
				SetValue(ServerProperty, value);
			}
		}

		// Using a DependencyProperty as the backing store for User.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty UserProperty = DependencyProperty.Register("User", typeof(string), typeof(ConnectionVisual), new PropertyMetadata(string.Empty, User_ValueChanged));
		private static void User_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		public string User
		{
			get
			{
				return (string)GetValue(UserProperty);
			}
			set
			{
				SetValue(UserProperty, value);
			}
		}

		// Using a DependencyProperty as the backing store for ErrorMessage.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(ConnectionVisual), new PropertyMetadata(string.Empty, ErrorMessgae_MessageChanged));
				
		/// <summary>
		/// Keeps IsInErrorMode in step with the message: a null or empty value clears it, and a
		/// changed non-empty value sets it, so setting ErrorMessage is enough to show the error
		/// state.
		/// </summary>
		private static void ErrorMessgae_MessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d == null)
				return;
			if (!(d is ConnectionVisual))
				return;
			var conn = d as ConnectionVisual;
			if (string.IsNullOrEmpty((string)e.NewValue))
			{
				conn.IsInErrorMode = false;
				return;
			}
			if (e.NewValue != e.OldValue)
			{
				conn.IsInErrorMode = true;
			}

		}
		public string ErrorMessage
		{
			get
			{
				return (string)GetValue(ErrorMessageProperty);
			}
			set
			{
				SetValue(ErrorMessageProperty, value);
			}
		}
		public static readonly DependencyProperty IsInErrorModeProperty = DependencyProperty.Register("IsInErrorMode", typeof(bool), typeof(ConnectionVisual));
		public bool IsInErrorMode
		{
			get
			{
				return (bool)GetValue(IsInErrorModeProperty);
			}
			set
			{
				SetValue(IsInErrorModeProperty, value);
			}
		}

		public CloudManager Manager { get; set; }
		public delegate void CancelEvent();
		public delegate void ConnectedEvent();
		/// <summary>
		/// Occures when the user manually cancels the connect action
		/// </summary>
		public CancelEvent CancelCallback { get; set; }

		/// <summary>
		/// Occures when the connection attempt went well
		/// </summary>
		public ConnectedEvent ConnectedCallback { get; set; }

		public ConnectionArgs.ConnectivityResult Result { get; set; }

		public AbacusEnvironment Env { get; set; }

		/// <summary>
		/// Both lists are assigned only in Init and hold entries that are already trimmed and
		/// lowercased. The validity properties and the Connect command read them, so Init must run
		/// before either is used.
		/// </summary>
		public List<string> InvalidServerNamesTrimmedAndLowered { get; set; }

		public List<string> InvalidServerDescriptiveNamesTrimmedAndLowered { get; set; }

		public bool IsInvalidServerName
		{
			get
			{
				// The entered server is normalized the same way before the lookup, so " MyServer "
				// matches a stored "myserver".
				return this.InvalidServerNamesTrimmedAndLowered.Contains(this.Server.Trim().ToLower());
			}
		}

		public bool IsValidServerName
		{
			get
			{
				return !IsInvalidServerName;
			}

		}

		public bool IsInvalidServerDescription
		{
			get
			{
				return this.InvalidServerDescriptiveNamesTrimmedAndLowered.Contains(this.DescriptiveName.Trim().ToLower());
			}
		}

		public bool IsValidServerDescription
		{
			get
			{
				return !IsInvalidServerDescription;
			}

		}

		/// <summary>
		/// Env is assigned before SetWaitnig because that method does nothing while Env is null.
		/// Null or empty string arguments leave the current property values in place. Result is
		/// reset to Unchecked on every call.
		/// </summary>
		public void Init(string descriptiveName, string server, string user, string password, string errorMessage, List<string> invalidNamesTrimmedAndLowered, List<string> invalidDescriptivesTrimmedAndLowered, AbacusEnvironment env, CancelEvent cancelCallback, ConnectedEvent connectedWellCallback)
		{
			this.Env = env;
			this.SetWaitnig();
			this.InvalidServerNamesTrimmedAndLowered = invalidNamesTrimmedAndLowered;
			this.InvalidServerDescriptiveNamesTrimmedAndLowered = invalidDescriptivesTrimmedAndLowered;

			if (!string.IsNullOrEmpty(descriptiveName))
			{
				this.DescriptiveName = descriptiveName;
			}

			if (!string.IsNullOrEmpty(server))
			{
				this.Server = server;
			}

			if (!string.IsNullOrEmpty(user))
				this.User = user;

			this.Result = ConnectionArgs.ConnectivityResult.Unchecked;
			this.CancelCallback = cancelCallback;
			this.ConnectedCallback = connectedWellCallback;
			if (!string.IsNullOrEmpty(errorMessage))
			{
				this.ErrorMessage = errorMessage;
			}
			this.ReleaseWaiting();
		}



		/// <summary>
		/// The control only raises the callback and leaves closing to the owner; if no callback was
		/// set, nothing happens.
		/// </summary>
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			if (this.CancelCallback != null)
				this.CancelCallback();
		}

		/// <summary>
		/// Both waiting helpers skip silently when no environment has been supplied.
		/// </summary>
		private void SetWaitnig()
		{
			if (this.Env != null)
				this.Env.WaitingHandler.SetWaiting(true, true, true);
		}

		private void ReleaseWaiting()
		{
			if (this.Env != null)
				this.Env.WaitingHandler.ReleaseWaiting();
		}

		#endregion

		#region message boxes

		private void ShowEmptyServerNameMessage()
		{
			// Each message box helper shows a dialog with a single OK button as a child of
			// Env.ApplicationWindow. That window must be a WindowBase, and Env must be set.
			MessageCustomBoxArgs args = new MessageCustomBoxArgs(BrowserResources.ConnectionSettings_EmptyName_Title, 
				BrowserResources.ConnectionSettings_EmptyName_Body,
				new ButtonsWrapper( new List<ButtonWrapper>{ ButtonsWrapper.DefaultButtons.ButtonOK } ));
			((WindowBase)Env.ApplicationWindow).ShowChildDialog(new MessageCustomBox(args) );
		}

		private void ShowEmptyServerDescriptiveNameMessage()
		{
			MessageCustomBoxArgs args = new MessageCustomBoxArgs(BrowserResources.ConnectionSettings_EmptyDescriptiveName_Title,
				BrowserResources.ConnectionSettings_EmptyDescriptiveName_Body,
				new ButtonsWrapper(new List<ButtonWrapper> { ButtonsWrapper.DefaultButtons.ButtonOK }));
			((WindowBase)Env.ApplicationWindow).ShowChildDialog(new MessageCustomBox(args));
		}

		private void ShowInvalidServerNameMessage()
		{
			MessageCustomBoxArgs args = new MessageCustomBoxArgs(BrowserResources.ConnectionSettings_InvalidName_Title,
				BrowserResources.ConnectionSettings_InvalidName_Body,
				new ButtonsWrapper(new List<ButtonWrapper> { ButtonsWrapper.DefaultButtons.ButtonOK }));
			((WindowBase)Env.ApplicationWindow).ShowChildDialog(new MessageCustomBox(args));
		}

		private void ShowInvalidServerDescriptiveNameMessage()
		{
			MessageCustomBoxArgs args = new MessageCustomBoxArgs(BrowserResources.ConnectionSettings_InvalidDescription_Title,
				BrowserResources.ConnectionSettings_InvalidDescription_Body,
				new ButtonsWrapper(new List<ButtonWrapper> { ButtonsWrapper.DefaultButtons.ButtonOK }));
			((WindowBase)Env.ApplicationWindow).ShowChildDialog(new MessageCustomBox(args));
		}
		#endregion

		#region test server existance

		private void ConnectToServer()
		{
			SetWaitnig();
			try
			{
				try
				{
					// The manager is built from the current Server and User values with an empty
					// third argument. TestService throws if the endpoint cannot be used.
					CloudManager manager = global::LanveRel.InformationSourceManager.Abacus.Service.CreateCloudManager(this.Server, this.User, string.Empty);
					manager.cloudManager.TestService();
				}
				catch (EndpointNotFoundException)
				{
					// The endpoint, timeout, URI-format and general failures each set ErrorMessage
					// and return, which skips ConnectedCallback. The finally block still releases
					// the waiting state first.
					this.ErrorMessage = BrandStringFormatter.Convert(new string[] {
						BrowserResources.Connectivity_EndpointNotFound_Body,
						global::Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia,
						this.Server });
					return;
				}
				catch (TimeoutException tex)
				{
					// A timeout shows the exception's own message unchanged.
					this.ErrorMessage = tex.Message;
					return;
				}
				catch (FaultException<AbacusCatalogManagementFault> catalogFaultEx)
				{
                    this.ErrorMessage = catalogFaultEx.Detail.Message;
				}
				catch (UriFormatException uriEx)
				{
					this.ErrorMessage = string.Format(
						BrowserResources.ConnectionSettings_ConnectionFailedMessage,
						this.Server,
						uriEx.Message);
					return;
				}
				catch (Exception ex)
				{
					// Unexpected exceptions are also sent to error reporting, tagged with this
					// method's name, before the formatted message is shown.
					ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "ConnectionVisual.ConnectToServer"));

					ErrorMessage = string.Format(
									BrowserResources.ConnectionSettings_ConnectionFailedMessage,
									Server,
									ex.Message);
					return;
				}

			}
			finally
			{
				ReleaseWaiting();
			}

			// Reached only when no handler returned, and only after the waiting state has been
			// released.
			if (this.ConnectedCallback != null)
				this.ConnectedCallback();

		}

		#endregion

		#region ICommand

		/// <summary>
		/// Gets a ICommand that will add a new server on execute
		/// </summary>
		public ICommand ConnectCommand
		{
			get
			{
				// Created once, on first access. CanExecute reads the text boxes directly rather
				// than the bound properties. It requires non-blank server and name text, and a
				// name whose trimmed, lowercased form is not in the taken list.
				if (_connectCommand == null)
					_connectCommand = new RelayCommand(
						param => this.ConnectCommandExecute(param),
						param => !string.IsNullOrWhiteSpace(this.txtBoxServer.Text) &&
								 !string.IsNullOrWhiteSpace(this.txtBoxName.Text) &&
								 !this.InvalidServerDescriptiveNamesTrimmedAndLowered.Contains(this.txtBoxName.Text.Trim().ToLower())
						);
				return _connectCommand;
			}
		}

		/// <summary>
		/// Called whenever the user presses the Connect button
		/// Tests whether the server in question can be reached
		/// </summary>
		/// <param name="parameter"></param>
		public void ConnectCommandExecute(object parameter)
		{
			ConnectToServer();
		}
		#endregion

		/// <summary>
		/// Handles Escape and Return for the whole control, mirroring the Cancel and Connect
		/// buttons.
		/// </summary>
		private void ThisKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				if (this.CancelCallback != null)
					this.CancelCallback();
			}
			else if (e.Key == Key.Return && this.ConnectCommand != null)
			{
				// Return goes through CanExecute, so pressing it with incomplete or taken input
				// does nothing.
				if (this.ConnectCommand.CanExecute(null))
					this.ConnectCommand.Execute(null);
			}

		}

		private void txtBoxName_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Asks WPF to re-evaluate CanExecute, so the Connect button's enabled state follows
			// the text as it is typed. The server box does the same below.
			CommandManager.InvalidateRequerySuggested();

		}

		private void txtBoxServer_TextChanged(object sender, TextChangedEventArgs e)
		{
			CommandManager.InvalidateRequerySuggested();
		}


	}
}
