/*
 * Holds a canvas element's document context, host, environment, freeze flag and theme. It supplies
 * empty virtual hooks for attaching to and detaching from the canvas, post-creation, command
 * execution and gaining or losing context. A subclass overrides only the hooks it reacts to; the
 * rest do nothing.
 */
#region Using
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.StateElement;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Base.Exceptions;
#endregion

namespace Prism.Dravovex.ViewModels
{
	public class vmBase : IElementVisual,
		IThemedVisual
	{
		#region Constructor

		/// <summary>
		/// Protected, so only subclasses can construct it. The null check throws before Document is
		/// assigned, so an instance never holds a null document.
		/// </summary>
		protected vmBase(IContext document) : base()
		{
			PrismNullArgumentException.VerifyNotNull(document, "document");

			Document = document;
		}

		#endregion

		#region Inherited Properties
		public virtual IElementHostVisual Host
		{
			get;
			set;
		}
	
		public virtual IContext Document
		{
			get;
			protected set;
		}

		public virtual Prism.Runtime.AES.Host.Environment Environment
		{
			get;
			protected set;
		}

		public virtual bool Freezed
		{
			get;
			set;
		}

		public Theme Theme
		{
			get;
			set;
		}

		#endregion

		#region Inherited Methods
		/// <summary>
		/// Every handler in this region is an empty virtual method, so calling one on a plain
		/// vmBase has no effect.
		/// </summary>
		public virtual void HandleAfterAttachedToCanvas()
		{
		}

		public virtual void HandleBeforeDettachedFromCanvas()
		{

		}
		public virtual void HandlePostCreation()
		{
		}

		public virtual void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e)
		{
		}

		public virtual void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
		{
		}

		public virtual void HandleGainContext()
		{
		}

		public virtual void HandleLostContext()
		{
		}
		#endregion

		#region Additional Methods
		/// <summary>
		/// This method is not virtual. A subclass can only hide it with new, and calls made through
		/// a vmBase reference still run this empty body.
		/// </summary>
		public void RecalcMainTooltip()
		{
		}
		#endregion
	}
}
