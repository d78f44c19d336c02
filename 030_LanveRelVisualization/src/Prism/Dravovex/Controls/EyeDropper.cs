/*
 * Runs one eye-dropper session. Start creates an EyeDropperForm, registers it with the active
 * environment window and shows it. When the user picks a color, the form calls
 * TriggerSessionEnded, which stores the color and raises Selected through a weak event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Drawing;

namespace Prism.Dravovex.Controls
{
	public class EyeDropper : IDisposable
	{
		private EyeDropperForm _form;
		private Color _color;
		private WeakEvent<GenericArgs<Color>> _selectedEvent;
		public EyeDropper()
		{ 
		}

		public event GenericHandler<Color> Selected
		{
			add { WeakEvent<GenericArgs<Color>>.TryAdd(ref this._selectedEvent, "Selected", value); }
			remove { WeakEvent<GenericArgs<Color>>.TryRemove(this._selectedEvent, value); }
		}

		protected virtual void OnSelected()
		{
			WeakEvent<GenericArgs<Color>>.TryRaise(this._selectedEvent, this, new GenericArgs<Color>(this.LastPickedColor));
		}

		public Color LastPickedColor { get { return this._color; } }

		internal void TriggerSessionEnded(Color c)
		{
			// The color is stored before the event is raised, so handlers that read
			// LastPickedColor see the new value.
			this._color = c;
			this.OnSelected();
		}

		public void Start()
		{
			_form = new EyeDropperForm(this);
			// Clearing the field on close means Dispose only acts on a form that is still open.
			_form.FormClosed += (o, e) => this._form = null;

			ApplicationInstance.Instance.ActiveEnvironment.GetEnvironmentWindow().RegisterSubWindow(_form);
			_form.Show();
		}

		public void Dispose()
		{
			if (this._form != null)
			{
				this._form.Dispose();
				this._form = null;
			}
		}
	}
}
