/*
 * Marks an element as a source of flying content that a FlyingContentHostBehavior shows in its
 * popup. Mouse tracking comes from MouseTrackBehavior; when IsMouseOver changes, the change goes
 * to the nearest ancestor host whose GroupName matches, as an enter or a leave. The host then
 * calls QueryPopup, which lets BeforePopup handlers veto the popup before Content is shown. The
 * other properties hold layout, direction and fade settings, and each is set through
 * UpdateOnChangeAndRaise.
 */
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace Prism.Dravovex
{
	[ContentProperty("Content")]
	public class FlyingContentBehavior : MouseTrackBehavior
	{
		#region Variables

		private ContentType _contenttype = ContentType.Interactive;

		private string _groupName;
		private bool _isVisible;
		private bool _isMouseOverContent;
		private Thickness _margin;
		private Direction _showDirection;
		private bool _isFadingOnShow = true;
		private Direction _hideDirection;
		private bool _isFadingOnHide = true;
		private HorizontalAlignmentEx _horizontalAlignment = HorizontalAlignmentEx.Center;
		private VerticalAlignmentEx _verticalAlignment = VerticalAlignmentEx.BottomTop;

		private FrameworkElement _content;
		private WeakEvent<CancelableArgs<object>> _beforePopupEvent;
		#endregion
		#region Constructor & Destructor

		///<summary>
		/// Default constructors
		///</summary>
		public FlyingContentBehavior()
		{
		}

		#endregion

		#region Methods

		#region Public

		/// <summary>
		/// The lambda passed to FindAncestor records, for each ancestor it visits, that ancestor's
		/// first host behavior with a matching GroupName, and reports whether one was found. The
		/// method returns whatever the last visited ancestor recorded, so the result is null if no
		/// ancestor is visited or none matches.
		/// </summary>
		private FlyingContentHostBehavior TryGetContentHostBehavior()
		{
			FlyingContentHostBehavior hostBehavior = null;

			AffectedElement.FindAncestor<FrameworkElement>(e =>
			{
				// String equality means a null GroupName on this behavior matches only a host
				// whose GroupName is also null.
				hostBehavior = e.GetBehaviors<FlyingContentHostBehavior>().FirstOrDefault(b => b.GroupName == GroupName);
				return hostBehavior != null;
			});
			return hostBehavior;
		}

		public event CancelableHandler<object> BeforePopup
		{
			add { WeakEvent<CancelableArgs<object>>.TryAdd(ref _beforePopupEvent, "BeforePopup", value); }
			remove { WeakEvent<CancelableArgs<object>>.TryRemove(_beforePopupEvent, value); }
		}

		/// <summary>
		/// Returns false without raising BeforePopup when there is no Content. Otherwise it raises
		/// BeforePopup with fresh arguments, and any handler that sets Cancel blocks the popup.
		/// </summary>
		internal bool QueryPopup()
		{
			if (Content == null)
				return false;

			// The arguments carry no payload, so handlers can only decide whether to cancel.
			var args = new CancelableArgs<object>(null);
			WeakEvent<CancelableArgs<object>>.TryRaise(_beforePopupEvent, this, args);
			return !args.Cancel;
		}
		#endregion

		#endregion

		#region Properties

		public Action<FlyingPopupBeforeShowEventArgs> BeforeShowHandler { get; set; }

		public ContentType ContentType
		{
			get { return _contenttype; }
			set { UpdateOnChangeAndRaise(ref _contenttype, value); }
		}

		public FlyingContentHostBehavior FlyingContentHost
		{
			// The ancestor walk runs on every get and the result is not cached, so moving the
			// element or changing either GroupName changes the host found.
			get { return TryGetContentHostBehavior(); }
		}

		public FrameworkElement Content
		{
			get { return _content; }
			set { UpdateOnChangeAndRaise(ref _content, value); }
		}

		public string GroupName
		{
			get { return _groupName; }
			set { UpdateOnChangeAndRaise(ref _groupName, value); }
		}

		public Direction ShowDirection
		{
			get { return _showDirection; }
			set { UpdateOnChangeAndRaise(ref _showDirection, value); }
		}

		public bool IsMouseOverContent
		{
			get { return _isMouseOverContent; }
			internal set { UpdateOnChangeAndRaise(ref _isMouseOverContent, value); }
		}


		public bool IsVisible
		{
			get { return _isVisible; }
			internal set { UpdateOnChangeAndRaise(ref _isVisible, value); }
		}

		public bool IsFadingOnShow
		{
			get { return _isFadingOnShow; }
			set { UpdateOnChangeAndRaise(ref _isFadingOnShow, value); }
		}

		public Direction HideDirection
		{
			get { return _hideDirection; }
			set { UpdateOnChangeAndRaise(ref _hideDirection, value); }
		}

		public bool IsFadingOnHide
		{
			get { return _isFadingOnHide; }
			set { UpdateOnChangeAndRaise(ref _isFadingOnHide, value); }
		}

		public Thickness Margin
		{
			get { return _margin; }
			set { UpdateOnChangeAndRaise(ref _margin, value); }
		}

		public HorizontalAlignmentEx HorizontalAlignment
		{
			get { return _horizontalAlignment; }
			set { UpdateOnChangeAndRaise(ref _horizontalAlignment, value); }
		}

		public VerticalAlignmentEx VerticalAlignment
		{
			get { return _verticalAlignment; }
			set { UpdateOnChangeAndRaise(ref _verticalAlignment, value); }
		}


		#endregion

		/// <summary>
		/// Runs only when IsMouseOver actually changes. If no host with a matching group is found,
		/// the enter or leave is dropped.
		/// </summary>
		protected override void OnIsMouseOverChanged()
		{
			var host = TryGetContentHostBehavior();
			if (host == null)
				return;

			// The host finds this behavior's AffectedElement and Content through the child
			// reference passed here.
			if (IsMouseOver)
				host.HandleMouseEnterChild(this);
			else
				host.HandleMouseLeaveChild(this);
		}
	}
}
