using System;
using System.Threading;
using System.Windows.Threading;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Timers;

namespace Prism.Runtime.AES.Managers
{
	/// <summary>
	/// Lazily creates one shared tooltip control and one delay timer on the environment's thread.
	/// The timer's Tag holds the tooltip waiting to be shown and is cleared whenever the timer is
	/// stopped on purpose, so a stale tip is never shown later.
	/// </summary>
	public class EnvTooltipManager : IDisposable
	{
		#region Member variables
		/// <summary>
		/// Environment
		/// </summary>
		Prism.Runtime.AES.Host.Environment _env;

		/// <summary>
		/// currently displyaed tooltip
		/// </summary>
		Prism.Runtime.Common.Controls.TooltipData __currTip;

		/// <summary>
		/// Tooltp control
		/// </summary>
		PrismTooltip                         __tooltip;

		/// <summary>
		/// Timer used to display tooltip after delay
		/// </summary>
		UITimerWorker                        __delayedShowTimer;
		#endregion

		#region Events
		/// <summary>
		/// Occurs when [tooltip hidden].
		/// </summary>
		public event Prism.Runtime.Common.Controls.TooltipHandler		   TooltipHidden			= null;
		/// <summary>
		/// Occurs when [tooltip shown].
		/// </summary>
		public event Prism.Runtime.Common.Controls.TooltipHandler		   TooltipShown				= null;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="EnvTooltipManager"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal EnvTooltipManager(Prism.Runtime.AES.Host.Environment  env)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");

			_env = env;
		}

		/// <summary>
		/// Inits this instance.
		/// </summary>
		private void Init()
		{
			if ((__tooltip != null) || _env.Closed || _env.Closing)
			{
				return;
			}

			// Marshals creation onto the environment's thread and waits for it; the control and
			// the timer must be created there.
			if (!_env.CheckThreadAccess())
			{
				_env.SynchronizationContext.Send((o) => Init(), null);
				return;
			}

			__delayedShowTimer            = new UITimerWorker();
			__delayedShowTimer.Tick      += new EventHandler(__delayedShowTimer_Elapsed);
			// If the environment is closed or closing, Init returns without creating anything and
			// the callers that follow check for a null control.
			__tooltip                     = new PrismTooltip(_env.GetEnvironmentWindow());

			__tooltip.TooltipHidden      += new TooltipHandler(__tooltip_TooltipHidden);
		}

		/// <summary>
		/// Shows the internal.
		/// </summary>
		/// <param name="args">The args.</param>
		private void Show_Internal(TooltipData args)
		{
			if (__tooltip == null)
			{
				return;
			}

			// An immediate show cancels any pending delayed show so it cannot replace this tip
			// when the timer fires.
			if (__delayedShowTimer.Enabled)
			{
				__delayedShowTimer.Stop();
				__delayedShowTimer.Tag = null;
			}

			if (_env == null || _env.Closed)
			{
				return;
			}

			__currTip = args;
			__tooltip.ShowTooltip(args);

			if (TooltipShown != null)
			{
				TooltipShown(args);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="EnvTooltipManager"/> is visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public bool Visible
		{
			get
			{
				return ((__tooltip != null) && __tooltip.Visible);
			}
		}

		/// <summary>
		/// Gets the current tooltip.
		/// </summary>
		/// <value>The current tooltip.</value>
		public TooltipData CurrentTooltip
		{
			get
			{
				if (__tooltip == null)
				{
					return null;
				}
				else
				{
					// While a tip is only waiting and none is shown, the pending one counts as
					// current.
					if (__delayedShowTimer.Enabled && (__currTip == null))
					{
						return __delayedShowTimer.Tag as TooltipData;
					}
					else
					{
						return __currTip;
					}
				}
			}
		}

		/// <summary>
		/// Determines whether [is visible or waiting to be shown] [the specified tooltip].
		/// </summary>
		/// <param name="tooltip">The tooltip.</param>
		/// <returns></returns>
		public bool IsVisibleOrWaitingToBeShown(TooltipData tooltip)
		{
			if ((__tooltip == null) || (tooltip == null))
			{
				return false;
			}

			return (__currTip == tooltip) || ((__currTip == null) && __delayedShowTimer.Enabled && (__delayedShowTimer.Tag == tooltip));
		}

		/// <summary>
		/// Shows the delayed.
		/// </summary>
		/// <param name="ttip">The TTIP.</param>
		/// <param name="interval">The interval.</param>
		public void ShowDelayed(TooltipData ttip, int interval)
		{
			PrismNullArgumentException.VerifyNotNull(ttip, "ttip");

			if (_env.GetEnvironmentWindow().ContextMenuHost != null &&
				_env.GetEnvironmentWindow().ContextMenuHost.IsContextMenuVisible)
			{
				return;
			}

			if (__tooltip == null)
			{
				Init();
			}

			if (__tooltip == null)
			{
				return;
			}

			// If the showing tip allows it, the new tip replaces it at once with no delay;
			// otherwise the visible tip is hidden and the new one waits for the full interval.
			if (__tooltip.TooltipVisible)
			{
				if (ttip.CanShowImmidiateAfter(__tooltip.TooltipData))
				{
					Show(ttip);
					return;
				}
				else
				{
					Hide();
				}
			}

			if (__delayedShowTimer.Enabled)
			{
				__delayedShowTimer.Stop();
			}

			__delayedShowTimer.Tag      = ttip;
			// Interval is in milliseconds; for example, 500 shows the tip half a second after the
			// last ShowDelayed call, since each call restarts the timer.
			__delayedShowTimer.Interval = TimeSpan.FromMilliseconds(interval);
			__delayedShowTimer.Start();
		}

		/// <summary>
		/// Shows the specified TTIP.
		/// </summary>
		/// <param name="ttip">The TTIP.</param>
		public void Show(TooltipData ttip)
		{
			PrismNullArgumentException.VerifyNotNull(ttip, "ttip");

			if (_env.GetEnvironmentWindow().ContextMenuHost != null &&
				_env.GetEnvironmentWindow().ContextMenuHost.IsContextMenuVisible)
			{
				return;
			}

			if (__tooltip == null)
			{
				Init();
			}

			Show_Internal(ttip);
		}

		/// <summary>
		/// Hides this instance.
		/// </summary>
		public void Hide()
		{
			if ((__delayedShowTimer != null) && __delayedShowTimer.Enabled)
			{
				__delayedShowTimer.Stop();
				__delayedShowTimer.Tag = null;
			}

			if (__tooltip == null)
			{
				return;
			}

			// Skipping a tip already hiding avoids a second HideTooltip call and leaves clearing
			// __currTip to the TooltipHidden handler.
			if (!__tooltip.TooltipVisible || __tooltip.Hiding)
			{
				return;
			}

			__tooltip.HideTooltip();
			__currTip = null;
		}

		/// <summary>
		/// Handles the TooltipHidden event of the __tooltip control.
		/// </summary>
		/// <param name="tooltip">The tooltip.</param>
		void __tooltip_TooltipHidden(TooltipData tooltip)
		{
			// Ignores hidden notices for a tip that has already been replaced, so the newer tip is
			// not cleared and TooltipHidden is not raised for it.
			if ((__currTip != null) && (__currTip != tooltip))
			{
				return;
			}

			if (__delayedShowTimer.Enabled && (__delayedShowTimer.Tag == tooltip))
			{
				__delayedShowTimer.Stop();
				__delayedShowTimer.Tag = null;
			}

			if (TooltipHidden != null)
			{
				TooltipHidden(tooltip);
			}

			__currTip = null;
		}

		/// <summary>
		/// Handles the Tick event of the __delayedShowTimer control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		void __delayedShowTimer_Elapsed ( object sender, EventArgs e )
		{
			__delayedShowTimer.Stop();

			// Tag is read before it is cleared, because Show_Internal only clears it when the
			// timer is still enabled.
			Show_Internal(__delayedShowTimer.Tag as TooltipData);
			__delayedShowTimer.Tag = null;
		}

		#region IDisposable implementation
		/// <summary>
		/// Hides the tooltip and releases the timer and the tooltip control.
		/// </summary>
		public void Dispose()
		{
			Hide();

			if (__delayedShowTimer != null)
			{
				if (__delayedShowTimer.Enabled)
				{
					__delayedShowTimer.Stop();
				}

				__delayedShowTimer.Tick -= new EventHandler(__delayedShowTimer_Elapsed);
				__delayedShowTimer = null;
			}

			if (__tooltip != null)
			{
				__tooltip.Dispose();
				__tooltip = null;
			}
		}
		#endregion
	}
}
