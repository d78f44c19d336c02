using System;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.Visualization.CustomControls.CustomTree;

using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Exceptions;

using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
						 
namespace LanveRel.Visualization.CustomControls.QuickFind
{
	/// <summary>
	/// Provides a way of implementing a multicolumn dropdown tree appearance combo
	/// Internally uses a CustomTree to render the data, while the typed text is captured and parsed by a QuickFinder engine
	/// Resulting data is displayed using the assigned <see cref="ICustomTreeNodeImplementation"/> interface, and selection can be captured
	/// firing the <see cref="SelectionChanged"/> event
	/// </summary>
	public class QuickFind : IDisposable
	{
		/// <summary>
		/// Constant kept for the finder engine; nothing in this class reads it, so any limit it
		/// sets is enforced elsewhere.
		/// </summary>
		internal const int _MaxItemsToAutoFind = 100000;

		public delegate void QFItemHandler(QuickFind sender, QFItem item);

		/// <summary>
		/// Opening time search term. Sets an alternative search term.
		/// </summary>
		private string _initialSearchTerm;
		private QFForm _qfform;
		
		private bool _isVisible;
		private bool _disposed;

		/// <summary>
		/// Controla los bullet eventos para que se cierre el container (el especial, no qf)
		/// </summary>
		private QFMsgFilter _msgfilter;
		/// <summary>
		/// Comnuniques up the selection events
		/// </summary>
		private IQFOwner _owner;
		/// <summary>
		/// Lists all the find handlers
		/// </summary>
		private System.Collections.Generic.List<IQuickFinder> _finders;
		/// <summary>
		/// Asynchronous search algorithm. Provides async search, letting the user view the actual list of items while is being filtered
		/// </summary>
		private QFFindersThread _thread;
		/// <summary>
		/// Default finder. Is a description based finder
		/// </summary>
		private QFFinder _defaultFinder;

		private QFItem _selection;

		/// <summary>
		/// Choose selection
		/// </summary>
		public event QFItemHandler SelectionChanged;
		/// <summary>
		/// Vuelve a dar las opciones de type de inmediato, y al final sincroniza
		/// </summary>
		public event CancelableEventHandler BeforeDropDown;
		/// <summary>
		/// Siempre se va hacer sync
		/// </summary>
		public event EventHandler AfterClosed;

		
		/// <summary>
		/// The default finder is always the first entry in the finder list and cannot be removed,
		/// so every search has at least one finder.
		/// </summary>
		public QuickFind(IQFOwner owner)
		{
			PrismNullArgumentException.VerifyNotNull(owner, "owner");
			_owner = owner;
			_qfform = new QFForm(this);
			_msgfilter = new QFMsgFilter(this);
			_thread = new QFFindersThread(this);
			_finders = new System.Collections.Generic.List<IQuickFinder>();
			_defaultFinder = new QFFinder(this);
			_finders.Add(_defaultFinder);
		}

		#region de back
		/// <summary>
		/// Called internally. DO NOT USE. 
		/// </summary>
		internal void TriggerNewSelectionApplied(QFItem newSelection)
		{
			// Selection is stored before the event fires, so handlers reading Selection see the
			// new item; the popup is hidden afterwards whether or not anyone listens.
			_selection = newSelection;

			if (SelectionChanged != null)
				SelectionChanged(this, _selection);

			Hide();
		}
		/// <summary>
		/// Called internally. DO NOT USE. 
		/// </summary>
		internal void TriggerNewTextApplied(string text)
		{
			// Typed text goes through Filter so an empty string is treated the same as no filter.
			Filter(text);
		}
		#endregion
		#region de propiedades publicas/internas
		internal System.Collections.Generic.List<IQuickFinder> QuickFinders
		{
			get
			{
				return _finders;
			}
		}
		internal QFFindersThread Thread
		{
			get
			{
				return _thread;
			}
		}
		internal string InitialSearchTerm
		{
			get
			{
				return _initialSearchTerm; 
			}
		}
		/// <summary>
		/// Best search term, ordered to compose a search string
		/// </summary>
		public string LastTerm
		{
			get{
				return _thread.LastTerm;
			}
		}
		/// <summary>
		/// Gets the last selection
		/// </summary>
		public QFItem Selection
		{
			get{
				return _selection;
			}
		}
		/// <summary>
		/// Gets the current QFOwner
		/// </summary>
		public IQFOwner Owner
		{
			get
			{
				return _owner; 
			}
		}
		/// <summary>
		/// Gets a value indicating whether this instance has been disposed
		/// </summary>
		public bool Disposed
		{
			get
			{
				return _disposed; 
			}
		}
		/// <summary>
		/// Shows whether this QuickFind is currently active at the form
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return _isVisible; 
			}
		}
		/// <summary>
		/// Gets the internal form for query purposes (Size, coordinates etc)
		/// </summary>
		public QFForm Form
		{
			get
			{
				if (Disposed)
					throw new ObjectDisposedException("QuickFind", "Cannot request QuickFind.Form when object already disposed");
				return _qfform; 
			}
		}
		/// <summary>
		/// Gets or sets the visual implementation to be used when drawing on this quick find form
		/// </summary>
		public ICustomTreeNodeImplementation VisualImplementation
		{
			get
			{
				return _qfform.List.Implementation;
			}
			set
			{
				PrismNullArgumentException.VerifyNotNull(value, "value");
				_qfform.List.Implementation = value;
			}
		}
		#endregion
		#region de metodos publicos/internos
		/// <summary>
		/// Shows the Quick Find form
		/// </summary>
		public void Show()
		{
			this.Show(null);
		}
		/// <summary>
		/// Shows the Quick Find form
		/// </summary>
		public void Show(Theme theme)
		{
			if (Disposed)
				throw new ObjectDisposedException("QuickFind", "Cannot request QuickFind.Show when object already disposed");
			
			//se triggerean todos los eventos BeforeDropDown
			CancelableEventArgs trigger = new CancelableEventArgs();
			if (BeforeDropDown != null)
				BeforeDropDown(this, trigger);

			// A BeforeDropDown handler can veto opening; this check runs before the visibility
			// test, so handlers fire even when the popup is already open.
			if (trigger.Cancel)
				return;

			if (_isVisible)
				return;

			// Cleared on every real open; the overload taking a search term sets it again after
			// this call returns.
			_initialSearchTerm = null;
			_isVisible = true;

			_qfform.Theme = theme;
			//Calculo de ubicacion para que estire por fuera del control
			Rectangle ownerr = _owner.AbsBounds;
			// Placement is clamped to the working area of the monitor holding the owner's window,
			// not the primary screen.
			Rectangle availablearea = Screen.FromHandle(_owner.ParentWindow.Handle).WorkingArea;
			//Normalmente lo ponemos por debajo del control, ya que es un combo
			Point newform = new Point(ownerr.Left, ownerr.Bottom + 1);
			bool firstleftalignformleft = false;
			//Detectamos si la izquierda con la longitud actual se va de la pantalla
			if (ownerr.X + _qfform.Width > availablearea.Right)
			{
				//Alineamos la derecha
				newform.X = ownerr.Right - _qfform.Width;
				if (newform.X + _qfform.Width > availablearea.Right)
				{
					//La derecha con la longitud actual tambien se va de la pantalla
					firstleftalignformleft = true;
					//Alineamos la izquierda
					newform.X = ownerr.Left - _qfform.Width;
				}
			} 
			//Detectamos si la altura el al control se va abajo de la pantalla
			if (newform.Y + _qfform.Height > availablearea.Bottom)
			{
				//Si ya habia caducado el left, bajamos por el right
				if (firstleftalignformleft)
					newform.Y = ownerr.Bottom - _qfform.Height;
				else
					//Si no, lo intentamos arriba
					newform.Y = ownerr.Y - _qfform.Height;
			}
			//Nueva ubicacion del form
			_qfform.Location = newform;
			//Tambien la longitud del form (donde se envian los eventos)
			int widthform;
			Size p = SIComboContainer.cMinDropDownSize;
			// Width is the owner's width plus 4, at least the combo minimum and QFForm's minimum,
			// and never more than the combo maximum; height always starts at QFForm's minimum. The
			// location above was computed with the form's previous size.
			widthform = Math.Max(p.Width, ownerr.Width + 4);
			int controlformwidth = Math.Min(Math.Max(widthform, QFForm._MinSize.Width), SIComboContainer.cMaxDropDownSize.Width);
			_qfform.Size = new Size(controlformwidth, QFForm._MinSize.Height);

			// The message filter is only active while the popup is shown; Hide removes it, so Show
			// and Hide must stay paired.
			Application.AddMessageFilter(_msgfilter);
			
			_owner.ParentWindow.TriggerBeforePopupOpen(_qfform);
			_qfform.Textbox.AvoidKillingFocus = true;
			// Making the owner's window the Win32 owner keeps the popup above it; Hide resets it
			// to 0 so a hidden form holds no reference to that window.
			Prism.Runtime.Common.Win32.Hwnds.SetWindowLong(_qfform.Handle, Prism.Runtime.Common.Win32.Hwnds.GWL_HWNDPARENT, (int)_owner.ParentWindow.Handle);
			//Para no destruir el focus del textbox, siempre usamos ShowWindow
			Prism.Runtime.Common.Win32.Hwnds.ShowWindow(_qfform.Handle, (int)LanveRel.Visualization.CustomControls.QuickFind.Win32.SW.SW_SHOWNOACTIVATE);

			//Si ya hay un ultimo termino de busqueda, ya no reforzamos el algoritmo de busqueda, ya que se esta reabriendo
			if (Thread.LastTerm == null && _qfform.List.Nodes.Count == 0)//Puede abrirse con un initial search term... estos se encargan de Show(s)
				_thread.Find(null);
		}
		/// <summary>
		/// Shows the Quick Find form, using the given theme and feeding the search term with the initial termn
		/// </summary>
		public void Show(Theme theme, string initialSearchTerm)
		{
			Show(theme); 
			if (initialSearchTerm == null || initialSearchTerm.Length == 0) 
				return; 
			_initialSearchTerm = initialSearchTerm; 
			// Clearing the text first makes the assignment raise a text change even when the same
			// term is set again, which starts the filter.
			_qfform.Textbox.Text = string.Empty; _qfform.Textbox.Text = initialSearchTerm;
		}
		/// <summary>
		/// Hides the Quick Find form
		/// </summary>
		public void Hide()
		{
			if (Disposed)
				throw new ObjectDisposedException("QuickFind", "Cannot request QuickFind.Hide when object already disposed");

			if (!_isVisible)
				return;
			// Hide may be reached from the search thread; the call is marshalled to the UI thread
			// before any window state changes.
			if (_qfform.InvokeRequired)
			{
				((Control)_qfform).Invoke(new NullHandler(Hide));
				return;
			}
			
			// Cleared before the Win32 calls so a re-entrant Hide returns at the visibility check.
			_isVisible = false;
			_qfform.Textbox.AvoidKillingFocus = false;
			//para poder ocultar el hint
			if (_qfform.List.IsHintVisible)
				_qfform.List.HideHint();

			Prism.Runtime.Common.Win32.Hwnds.SetWindowLong(_qfform.Handle, Prism.Runtime.Common.Win32.Hwnds.GWL_HWNDPARENT, 0);
			
			Prism.Runtime.Common.Win32.Hwnds.ShowWindow(_qfform.Handle, (int)Prism.Runtime.Common.Win32.Hwnds.SW_HIDE);
			Application.RemoveMessageFilter(_msgfilter);
			_initialSearchTerm = null;

			_owner.ParentWindow.TriggerAfterPopupClose(_qfform);
			//Finalmente triggeamos los eventos
			//Este evento siempre se va dar, para dar chance siempre a sinc
			if (AfterClosed != null)
				AfterClosed(this, System.EventArgs.Empty);
		}
		
		#region Finder

		/// <summary>
		/// Gets the default quick finder
		/// </summary>
		public QFFinder DefaultFinder
		{
			get
			{
				return _defaultFinder;
			}
		}
		/// <summary>
		/// Allows to add custom user defined finders
		/// </summary>
		public void AddQuickFinder(IQuickFinder finder)
		{
			PrismNullArgumentException.VerifyNotNull(finder, "finder");
			_finders.Add(finder);
		}
		public void RemoveQuickFinder(IQuickFinder finder)
		{
			PrismNullArgumentException.VerifyNotNull(finder, "finder");
			// Removing a finder that was never added does nothing; only the default finder is
			// refused.
			if (finder == _defaultFinder)
				throw new System.InvalidOperationException("Default QFFinder cannot be remove from the QuickFind object");
			_finders.Remove(finder);
		}
		#endregion
		#region Mantencion de instanica
		/// <summary>
		/// Clears the cache items. Should be done whenever enumerator is refreshed
		/// </summary>
		public void ClearCache()
		{
			if (Disposed)
				throw new ObjectDisposedException("QuickFind", "Cannot request QuickFind.ClearCache when object already disposed");
			_qfform.List.ClearNodesCache();
		}
		/// <summary>
		/// Clears any search filter that could be active
		/// </summary>
		public void ClearFilter()
		{
			if (Disposed)
				throw new ObjectDisposedException("QuickFind", "Cannot request QuickFind.ClearFilter when object already disposed");
			Filter(null);
		}
		/// <summary>
		/// Intelligently analyzes whether the searching term requires a full search or a incremental search
		/// </summary>
		public void Filter(string text)
		{
			if (Disposed)
				throw new ObjectDisposedException("QuickFind", "Cannot request QuickFind.Filter when object already disposed");
			// An empty string is turned into null so "no text" has a single form for the search
			// thread.
			if (text != null && text.Length == 0)
				text = null;
			_thread.Find(text);
		}
		#endregion
		#region Dispose
		public void Dispose()
		{
			if (_disposed)
				return;
			// ClearCache and Hide check Disposed, so they must run before the flag is set.
			ClearCache();
			if (IsVisible)
				Hide();
			_disposed = true;
			// Finders, including the default one, are disposed here, so a finder passed to
			// AddQuickFinder belongs to this object afterwards.
			for (int i = 0; i < _finders.Count; i++)
				_finders[i].Dispose();
			_finders.Clear(); _finders = null;
			_thread.Dispose(); _thread = null;
			_qfform.Dispose(); _qfform = null;
			_defaultFinder = null;
		}
		#endregion
	#endregion
	}
}
