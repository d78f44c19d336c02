/*
 * LmntManifest describes one element type: its document, page, reader and writer types, XML root
 * names, group, visibility and data-aware flag, along with a table of LmntVisualManifest entries
 * keyed by appearance number. Each visual manifest supplies, for one appearance, the view model,
 * view and optional host types, plus the default size, title and images. The group is kept in step
 * both ways: AddAppearance copies the manifest's group onto the new appearance, and setting Group
 * pushes the value to every existing appearance. HierarchyFactory registers these manifests and
 * picks an appearance by the element document's appearance type.
 */
#region Using Directives (5)

using System;
using System.Collections.Generic;
using System.Drawing;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

#endregion

namespace LanveRel.InformationSharing.Documents
{
	/// <summary>
	/// One appearance of an element, found by Key within its LmntManifest.
	/// </summary>
	public class LmntVisualManifest : IApplicationManifestItem
	{
		int _key;
		string _title;
		string _videoHelpUrl;
		string _helpUrl;
		Size _defaultSize;
		Image _icon;
		Image _image;

		/// <summary>
		/// The single type given here is stored as ViewModel, and View is left null.
		/// </summary>
		public LmntVisualManifest(Type view, int key, string title, Size defaultSize)
			: this(view, null, key, title, defaultSize, null, null)
		{
		}

		public LmntVisualManifest(Type view, int key, string title, Size defaultSize, Image icon)
			: this(view, null, key, title, defaultSize, icon, null)
		{
		}

		/// <summary>
		/// The icon comes by URI only; Icon and Image stay null.
		/// </summary>
		public LmntVisualManifest(Type elementViewModel, Type elementView, int key, string title, Size defaultSize, Uri iconUri)
			: this(elementViewModel, elementView, key, title, defaultSize, null, null)
		{
			IconUri = iconUri;
		}

		public LmntVisualManifest(Type elementViewModel, Type elementView, int key, string title, Size defaultSize, Image icon, Image img)
			: this(elementViewModel, elementView, null, key, title, defaultSize, icon, img) {
		}
		/// <summary>
		/// Only the view model type is required. A null view makes HierarchyFactory.CreateView
		/// fail, and a null host type falls back to the factory's default host.
		/// </summary>
		public LmntVisualManifest(Type elementViewModel, Type elementView, Type visualHostType, int key, string title, Size defaultSize, Image icon, Image img)
		{
			PrismNullArgumentException.VerifyNotNull(elementViewModel, "elementViewModel");
			_key = key;
			_title = title;
			_image = img;
			_defaultSize = defaultSize; 
			ViewModel = elementViewModel;
			View = elementView;
			VisualHostType = visualHostType;
			_icon = icon;
		}

		public int Key { get { return _key; } }
		public Type VisualHostType { get; set; }
		public Type View { get; set; }
		public Type ViewModel { get; set; }
		public Size DefaultSize { get { return _defaultSize; } }

		public Image Icon {
			get { return _icon; }
			set { _icon = value; }
		}

		public Image Image {
			get { return _image; }
			set { _image = value; }
		}

		public bool IsSuportedByLicense { get { return true; } }

		#region IExtensionType<Type> Members

		/// <summary>
		/// Returns a description of the widget
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// consider this is Internal, not exposed to actual clients of adjustable charts
		/// </summary>
		public bool IsInternal { get; set; }

		/// <summary>
		/// Returns the underlying type of the object maintained in the container
		/// </summary>
		public Type Type {
			// Type is the same value as ViewModel; setting either changes both.
			get { return ViewModel; }
			set { ViewModel = value; }
		}
		#endregion

		#region ITextExtensionType<Type> Members

		public string Title {
			get { return _title; }
			set { _title = value; }
		}

		public string HelpUrl {
			get { return _helpUrl; }
			set { _helpUrl = value; }
		}

		public string HelpVideoUrl {
			get { return _videoHelpUrl; }
			set { _videoHelpUrl = value; }
		}

		#endregion

		#region ISerializationManifestItem Members

		public Uri IconUri { get; set; }

		public Uri ImageUri { get; set; }
		#endregion

		public string Group { get; set; }
	}

	public class LmntManifest
	{
		Type _writer;
		Type _reader;
		Type _element;
		Type _page;

		string _xmlroot;
		string _group;
		bool _visible;
		readonly Dictionary<int, LmntVisualManifest> _appearances;

		/// <summary>
		/// this() runs first so the appearance table exists before any other field is set.
		/// </summary>
		public LmntManifest(Type element, Type page, Type writer, Type reader, string xmlroot, string group = null, bool visible = true, bool da = false) : this() {
			IsDataAware = da;
			_element = element;
			_page = page;
			_writer = writer;
			_reader = reader;
			_xmlroot = xmlroot;
			_group = group;
			IsVisible = visible;
		}

		/// <summary>True for widgets registered as data aware (pivot, chart and the other data widgets).</summary>
		public bool IsDataAware { get; private set; }

		public LmntManifest() {
			_appearances = new Dictionary<int, LmntVisualManifest>();
		}

		/// <summary>
		/// Null is ignored. A key already present makes Add throw ArgumentException. The group is
		/// copied at add time, and the Group setter keeps it in sync afterward.
		/// </summary>
		public void AddAppearance(LmntVisualManifest appearance) {
			if (appearance == null) return;
			appearance.Group = Group;
			_appearances.Add(appearance.Key, appearance);
		}

		public LmntVisualManifest this[int appearance] {
			// Throws KeyNotFoundException for an unregistered appearance; Appearances allows a
			// TryGetValue lookup instead.
			get { return _appearances[appearance]; }
		}

		public IEnumerable<LmntVisualManifest> VisualManifests {
			get { return _appearances.Values; }
		}

		/// <summary>
		/// Exposes the live table so HierarchyFactory can look up appearances without an exception.
		/// </summary>
		internal Dictionary<int, LmntVisualManifest> Appearances {
			get { return _appearances; }
		}

		public bool IsVisible {
			get { return _visible; }
			set { _visible = value; }
		}

		public bool IsSuportedByLicense {
			get { return true; }
		}

		/// <summary>
		/// Only a missing Element makes a manifest invalid. Page, reader and writer may still be
		/// null.
		/// </summary>
		public bool IsValid {
			get {
				if (_element == null) return false;
				return true;
			}
		}

		public string Group {
			get { return _group; }
			set {
				_group = value;
				// Every current appearance is updated, so groups stay the same across the
				// manifest.
				foreach (LmntVisualManifest vm in _appearances.Values) {
					vm.Group = value;
				}
			}
		}

		public string XmlRoot {
			get { return _xmlroot; }
			set { _xmlroot = value; }
		}

		public string[] OptionalXmlRoots { get; set; }

		public Type Reader {
			get { return _reader; }
			set { _reader = value; }
		}

		public Type Writer {
			get { return _writer; }
			set { _writer = value; }
		}

		public Type Element {
			get { return _element; }
			set { _element = value; }
		}

		public Type Page {
			get { return _page; }
			set { _page = value; }
		}
	}
}
