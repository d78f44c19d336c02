using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Tools;
using System;
using System.Windows;
using System.Windows.Controls;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Service.Internals
{
	/// <summary>
	/// Element visual used by default
	/// </summary>
	public class DefaultElementVisual : IElementVisual, IThemedVisual
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DefaultElementVisual"/> class.
		/// </summary>
		/// <param name="edoc">The element document to which it is attached.</param>
		/// <param name="canvas">The canvas.</param>
		public DefaultElementVisual(ElementDocument edoc, object canvas)
		{

		}

		#region IThemedVisual Members

		/// <summary>
		/// Returns document theme
		/// </summary>
		public Theme Theme
		{
			// Stub visual for headless use: every member returns null or false and ignores writes.
			get { return null; }
		}

		#endregion

		#region IElementVisual Members

		/// <summary>
		/// Set and retrieve the element visaul host.
		/// </summary>
		public IElementHostVisual Host { get { return null; } set { } }

		/// <summary>
		/// Retrieves the element visual document.
		/// </summary>
		public IContext Document { get { return null; } }

		/// <summary>
		/// Retrieves the environment
		/// </summary>
		public Environment Environment { get { return null; } }

		/// <summary>
		/// Indicates the visual was attached to the canvas.
		/// </summary>
		public void HandleAfterAttachedToCanvas() { }

		/// <summary>
		/// Indicates the visual is about to be removed from the canvas.
		/// </summary>
		public void HandleBeforeDettachedFromCanvas() { }

		/// <summary>
		/// Called after the creation of the visual.
		/// </summary>
		public void HandlePostCreation() { }

		/// <summary>
		/// Handles commamnds Before execution
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="e">The Command arguments</param>
		public void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e) { }

		/// <summary>
		/// Handles commands after execution
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="e">The Command arguments.</param>
		public void HandleCommandAfterExecution(ICommand command, CommandEventArgs e) { }

		/// <summary>
		/// Indicates that the element document is gaining the context.
		/// </summary>
		public void HandleGainContext() {/*do nothing*/}

		/// <summary>
		/// Indicates that the element document is loosing the context.
		/// </summary>
		public void HandleLostContext() {/*do nothing*/}

		/// <summary>
		/// Recalculates the text object
		/// </summary>
		public void RecalcMainTooltip() { }
		#endregion

		/// <summary>
		/// Gets a value indicating whether the visual is freezed.
		/// </summary>
		/// <value>
		/// <b>True</b> is value of property is <b>FullResolution</b>, <b>false</b> is value os <b>FastResolution</b>.
		/// </value>
		public bool Freezed { get { return false; } set { } }
	}
}
