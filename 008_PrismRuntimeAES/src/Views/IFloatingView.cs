/*
 * Declares a view hosted in a floating frame. It loads from arbitrary arguments, reports a dialog
 * result and a frame type, and is told before its owning frame closes and after it is shown.
 */
using System.Windows.Forms;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Common;

namespace Prism.Runtime.AES.Views
{
	public interface IFloatingView : IView
	{
		string  SubTitle { get;set ;}

		bool	DisableAllHandlers	{ get;}
		bool	DisableCanvas		{ get;}

		bool    ReloadWhenRecalled  { get;}
		bool    AllowMultiInstance  { get;}

		PrismDialogResultArgs	PrismDialogResult { get;set ;}
		FloatingFrameType	FloatingFrameType { get; }

		// Methods
		bool LoadView(params object[] args);
		/// <summary>
		/// FormClosingEventArgs carries a Cancel property, which lets the view stop its frame from
		/// closing.
		/// </summary>
		void TriggerBeforeClosure(IFloatingToolFrame owner, FormClosingEventArgs e);
		void TriggerAfterShown();
	}

   }
