using System.Drawing;
using LanveRel.Visualization.Canvas.Hints;

namespace LanveRel.Visualization.Canvas.AES
{
	/// <summary>
	/// A canvas bound to an AES environment: it shows the document with the given ID and hosts
	/// the environment hint panel at its top.
	/// </summary>
	public class EnvCanvas : Canvas
	{
		private Prism.Runtime.AES.Host.Environment _environment;
		private string _id;
		private EnvHintContainer _hintContainer;

		public EnvCanvas(Prism.Runtime.AES.Host.Environment env)
		{
			_environment = env;
		}

		public Prism.Runtime.AES.Host.Environment Environment
		{
			get { return _environment; }
		}

		/// <summary>
		/// DID of the document shown on the canvas.
		/// </summary>
		public virtual string ID
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// The hint currently shown, or null.
		/// </summary>
		public EnvHint EnvHint
		{
			get { return _hintContainer == null ? null : _hintContainer.Hint; }
		}

		/// <summary>
		/// Shows the hint in the hint panel at the top of the canvas (replacing the previous one).
		/// </summary>
		public void ShowEnvHint(EnvHint hint)
		{
			if (hint == null)
			{
				HideEnvHint();
				return;
			}
			if (_hintContainer == null)
				_hintContainer = new EnvHintContainer(this);
			_hintContainer.Location = _EnvHintLocation;
			_hintContainer.Hint = hint;
			_hintContainer.Visible = true;
			InvalidateEnvHint();
		}

		/// <summary>
		/// Hides the hint panel; the hint slides out.
		/// </summary>
		public void HideEnvHint()
		{
			if (_hintContainer == null || !_hintContainer.Visible)
				return;
			InvalidateEnvHint();
			_hintContainer.AnimateOutOnLoad();
			_hintContainer.Visible = false;
			_hintContainer.Hint = null;
		}

		/// <summary>
		/// Repaints the area of the hint panel.
		/// </summary>
		public void InvalidateEnvHint()
		{
			if (_hintContainer == null)
				return;
			Rectangle r = new Rectangle(_hintContainer.Location, _hintContainer.Size);
			r.Inflate(8, 8);
			Invalidate(r);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _hintContainer != null)
			{
				_hintContainer.Dispose();
				_hintContainer = null;
			}
			base.Dispose(disposing);
		}
	}
}
