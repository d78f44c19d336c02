/*
 * A static registry maps element manifests three ways: by XML root name, by element type name, and
 * by page type and then element type. It uses them to build element documents, views, view models,
 * visual hosts, readers and writers by reflection. Register fills all three maps, and every lookup
 * keys on Type.ToString(), the full type name. Visuals for sheet, question and prism documents
 * come from types given to the Set methods, not from manifests. Methods that build visuals first
 * check the document environment's InvokeRequired and re-enter themselves through Invoke, so the
 * work runs on that environment's thread.
 */
#region Using Directives (5)

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.ObjectModel;

using Environment = Prism.Runtime.AES.Host.Environment;

#endregion

namespace LanveRel.InformationSharing.Documents
{
	/// <summary>
	/// Provides all of the mappings that an application requires to translate from a
	/// Manifest, to an Lmnt (figure), to a model (LmntViewModel), to a view (ILmntView).
	/// </summary>
	public static class HierarchyFactory
	{
		#region Class Data

		/// <summary>
		/// Keyed by each manifest's XmlRoot and by each of its OptionalXmlRoots. GetReader falls
		/// back to it when the type attribute does not name a registered element type.
		/// </summary>
		static readonly Dictionary<string, LmntManifest> _fromXmlRoot = new Dictionary<string, LmntManifest>();
		/// <summary>
		/// Keyed by the element's full type name. GetManifest, GetDefaultTitle, GetWriter,
		/// GetReader and the string overload of CreateElement all look up here.
		/// </summary>
		static readonly Dictionary<string, LmntManifest> _fromElementType = new Dictionary<string, LmntManifest>();
		/// <summary>
		/// The outer key is the page type name and the inner key is the element type name.
		/// IsSupported answers only from this map, so an element is allowed just on the exact page
		/// type its manifest names.
		/// </summary>
		static readonly Dictionary<string, Dictionary<string, LmntManifest>> _fromPage = new Dictionary<string, Dictionary<string, LmntManifest>>();

		#endregion //Class Data

		public static bool AutoLoadElementVisuals { get; set; }

		/// <summary>
		/// The delegate matches CreateVisual's signature so that Invoke can marshal the same call
		/// to the environment's thread.
		/// </summary>
		delegate IPageVisual CreatePageVisualHandler(PageDocument pdoc);
		public static IPageVisual CreateVisual(PageDocument pdoc)
		{
			PrismNullArgumentException.VerifyNotNull(pdoc, "pdoc");

			// After Invoke the method runs again on the environment's thread, where InvokeRequired
			// is false, so the body below runs once.
			if (pdoc.GetEnvironment().InvokeRequired)
				return (IPageVisual)pdoc.GetEnvironment().Invoke(new CreatePageVisualHandler(CreateVisual), pdoc);

			Type visualType;
			// Only sheet and question pages have visuals; any other page type throws
			// NotImplementedException before any visual is built.
			if (pdoc is SheetDocument)
			{
				visualType = _sheetDocumentVisualType;
			}
			else if (pdoc is QuestionDocument)
			{
				visualType = _questionDocumentVisualType;
			}
			else throw new NotImplementedException("Invalid page type " + pdoc.GetType());

			// If SetSheetVisual or SetQuestionVisual has not been called, the result is null
			// rather than an error.
			if (visualType == null) return null;
			IPageVisual visual = null;
			try
			{
				// The registered visual type needs a constructor that accepts the page document.
				visual = (IPageVisual)Activator.CreateInstance(visualType, pdoc);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException("Error creating " + visualType.ToString(), ex);
			}
			return visual;
		}

		static Type _sheetDocumentVisualType;
		public static void SetSheetVisual(Type visualType)
		{
			PrismNullArgumentException.VerifyNotNull(visualType, "visualType");
			_sheetDocumentVisualType = visualType;
		}

		static Type _questionDocumentVisualType;
		public static void SetQuestionVisual(Type visualType)
		{
			PrismNullArgumentException.VerifyNotNull(visualType, "visualType");
			_questionDocumentVisualType = visualType;
		}

		delegate IPrismDocumentVisual CreatePrismDocumentVisualHandler(PrismDocument pdoc);
		public static IPrismDocumentVisual CreateVisual(PrismDocument pdoc)
		{
			// The type check comes before the argument check, so with no type registered a null
			// pdoc returns null instead of throwing.
			if (_prismDocumentVisualType == null) return null;
			PrismNullArgumentException.VerifyNotNull(pdoc, "pdoc");

			if (pdoc.GetEnvironment().InvokeRequired)
				return (IPrismDocumentVisual)pdoc.GetEnvironment().Invoke(new CreatePrismDocumentVisualHandler(CreateVisual), pdoc);

			IPrismDocumentVisual visual = null;
			try
			{
				visual = (IPrismDocumentVisual)Activator.CreateInstance(_prismDocumentVisualType, pdoc);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException("Error creating " + _prismDocumentVisualType.ToString(), ex);
			}
			return visual;
		}

		static Type _prismDocumentVisualType;
		public static void SetPrismDocumentVisual(Type visualType)
		{
			PrismNullArgumentException.VerifyNotNull(visualType, "visualType");
			_prismDocumentVisualType = visualType;
		}

		/// <summary>
		/// Used by CreateElementVisualHost only when the appearance manifest gives no
		/// VisualHostType.
		/// </summary>
		static Type _defaultElementVisualHostType;
		public static void SetDefaultElementVisualHost(Type type)
		{
			PrismNullArgumentException.VerifyNotNull(type, "type");
			_defaultElementVisualHostType = type;
		}
		
		#region element visual host creation method

		delegate IElementHostVisual CreateElementVisualHostHandler(ElementDocument edoc, LmntVisualManifest manifest);
		public static IElementHostVisual CreateElementVisualHost(ElementDocument edoc, LmntVisualManifest manifest) {
			if (edoc.GetEnvironment().InvokeRequired)
				return (IElementHostVisual)edoc.GetEnvironment().Invoke(new CreateElementVisualHostHandler(CreateElementVisualHost), edoc, manifest);

			PrismNullArgumentException.VerifyNotNull(edoc, "edoc");
			PrismNullArgumentException.VerifyNotNull(manifest, "manifest");
			// Host type order: the manifest's own type, then the default set through
			// SetDefaultElementVisualHost, and null when neither is set.
			Type visualHost = manifest.VisualHostType;
			IElementHostVisual elementVisualHost = null;
			try {
				if (visualHost == null) {
					visualHost = _defaultElementVisualHostType;
				}

				if (visualHost == null) return null;

				// A public parameterless constructor is preferred; otherwise the host type must
				// take the element document.
				if (visualHost.GetConstructor(Type.EmptyTypes) != null) {
					elementVisualHost = (IElementHostVisual) Activator.CreateInstance(visualHost);
				}
				else {
					elementVisualHost = (IElementHostVisual) Activator.CreateInstance(visualHost, new object[] { edoc });
				}
			} catch (Exception ex) {
				// Failures are reported, not thrown, and the caller gets null.
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "HierarchyFactory.CreateElementVisualHost", "document: " + edoc.GetType().Name));
			}
			return elementVisualHost;
		}
		
		#endregion

		#region main creation method

		delegate object CreateViewHandler(ElementDocument edoc);
		public static object CreateView(ElementDocument edoc) {
			PrismNullArgumentException.VerifyNotNull(edoc, "edoc");

			if (edoc.GetEnvironment().InvokeRequired)
				return edoc.GetEnvironment().Invoke(new CreateViewHandler(CreateView), edoc);

			object view = null;
			try {
				// The type lookup and the appearance indexer can both fail: an unregistered type
				// gives a null manifest, and a missing appearance key throws KeyNotFoundException.
				// The catch below reports either case.
				LmntVisualManifest manifest = GetManifest(edoc.GetType())[edoc.AppearanceType];
				Type viewType = manifest.View;
				if (viewType == null) throw new ArgumentException(edoc.GetType().ToString() + " has no registered view");

				// The view type needs a public parameterless constructor.
				view = Activator.CreateInstance(viewType);
			} catch (Exception ex) {
				// On any failure the error is reported and the method returns null.
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "HierarchyFactory.CreateView", "document: " + edoc.GetType().Name));
			}
			return view;
		}

		delegate bool CreateViewModelsHandler(ElementDocument edoc, object canvas, bool attachToElement);
		public static bool CreateViewModels(ElementDocument edoc, object canvas, bool attachToElement)
		{
			PrismNullArgumentException.VerifyNotNull(edoc, "edoc");

			if (edoc.GetEnvironment().InvokeRequired)
				return ((bool)edoc.GetEnvironment().Invoke(new CreateViewModelsHandler(CreateViewModels), edoc, canvas, attachToElement));

			bool success = false;
			Type viewModelType = null;
			IElementVisual visual = null;
			IElementHostVisual elementVisualHost = null;
			LmntVisualManifest manifest = null;

			try {
				manifest = GetManifest(edoc.GetType())[edoc.AppearanceType];
				viewModelType = manifest.ViewModel;
				if (viewModelType == null) throw new ArgumentException(edoc.GetType().ToString() + " has no registered view");

				// A constructor that takes only the document is used if the view model has one;
				// otherwise it must take the document and the canvas.
				if (viewModelType.GetConstructor(new Type[] { edoc.GetType() }) != null) {
					visual = (IElementVisual) Activator.CreateInstance(viewModelType, new object[] { edoc });
				}
				else {
					visual = (IElementVisual) Activator.CreateInstance(viewModelType, new object[] { edoc, canvas });
				}
				
				// A host the view model already provides is kept. A new one is built only when
				// that host is null, and the new host may still be null.
				elementVisualHost = visual.Host;
				if (elementVisualHost == null) elementVisualHost = CreateElementVisualHost(edoc, manifest);
				
				// Nothing is attached unless attachToElement is true.
				if (attachToElement)
					edoc.AttachVisuals(visual, elementVisualHost);

				// Reached only when every step above ran without throwing; any exception is
				// reported and false is returned.
				success = true;
			} catch (Exception ex) {
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "HierarchyFactory.CreateViewModels", "document: " + edoc.GetType().Name));
			}
			return success;
		}
		#endregion

		public static ElementDocument CreateElement(PageDocument parent, string type, int appearance)
		{
			// This indexer lookup sits outside any try block, so an unregistered name throws
			// KeyNotFoundException directly.
			return CreateElement(parent, _fromElementType[type].Element, appearance);
		}

		public static ElementDocument CreateElement(PageDocument parent, Type type, int appearance)
		{
			PrismNullArgumentException.VerifyNotNull(parent, "parent");
			PrismNullArgumentException.VerifyNotNull(type, "type");

			// Checked before creation, so an element type not registered for this page's exact
			// runtime type throws without building anything.
			if (!IsSupported(parent, type)) throw new InvalidOperationException(type + " is not supported for " + parent.GetType());

			ElementDocument edoc = null;
			try {
				LmntManifest manifest = GetManifest(type);
				// The element type needs a constructor that takes the parent page.
				edoc = (ElementDocument)Activator.CreateInstance(type, parent);
				// The appearance is set first because GetDefaultTitle reads edoc.AppearanceType to
				// pick the appearance's title.
				edoc.SetAppearanceType(appearance, false);
				edoc.Title = GetDefaultTitle(edoc);
				// The name is derived from the title and the parent's existing children.
				edoc.Name = TitleGeneratorFactory.GenerateNewTitle(parent.Children, edoc, edoc.Title);
				// A missing appearance makes this indexer throw, which is rethrown below as
				// InvalidOperationException.
				edoc.SetSize(manifest[appearance].DefaultSize, false);

				// On question pages the generated name replaces the default title.
				if (parent is QuestionDocument) {
					edoc.Title = edoc.Name;
				}
			} catch (Exception ex) {
				throw new InvalidOperationException("Error creating " + type.ToString(), ex);
			}
			return edoc;
		}

		public static Image GetElementImage(string etype, int appearance)
		{
			LmntManifest manifest = GetManifest(etype);
			if (manifest == null) return null;

			LmntVisualManifest m = null;
			// TryGetValue is used so that an unknown appearance yields null instead of throwing.
			manifest.Appearances.TryGetValue(appearance, out m);
			if (m == null) return null;

			return m.Icon;
		}

		public static string GetDefaultTitle(ElementDocument edoc)
		{
			// A null document gives "N/A" and an unregistered type gives "Widget", but a
			// registered type with an unknown appearance throws KeyNotFoundException.
			if (edoc == null) return "N/A";
			return GetDefaultTitle(edoc.GetType().ToString(), edoc.AppearanceType);
		}

		public static string GetDefaultTitle(string type, int appearance)
		{
			LmntManifest lm;
			if (!_fromElementType.TryGetValue(type, out lm)) return "Widget";
			return lm.Appearances[appearance].Title;
		}

		public static LmntManifest GetManifest(Type type)
		{
			// Type.ToString() gives the same full-name key that Register stores.
			return GetManifest(type.ToString());
		}

    public static IEnumerable<LmntManifest> GetAllManifests() {
      // Returns the dictionary's live value collection, so later registrations show up in it.
      return _fromElementType.Values;
    }

		public static LmntManifest GetManifest(string type)
		{
			// Null or empty names and unregistered names all return null.
			if (String.IsNullOrEmpty(type)) return null;

			LmntManifest lm = null;
			_fromElementType.TryGetValue(type, out lm);
			return lm;
		}

		public static bool IsSupported(PageDocument pdoc, string lmntType)
		{
			PrismNullArgumentException.VerifyNotNull(pdoc, "pdoc");
			return IsSupported(pdoc.GetType().ToString(), lmntType);
		}

		public static bool IsSupported(PageDocument pdoc, Type lmntType)
		{
			PrismNullArgumentException.VerifyNotNull(pdoc, "pdoc");
			return IsSupported(pdoc.GetType().ToString(), lmntType.ToString());
		}

		public static bool IsSupported(string pageType, string lmntType)
		{
			Dictionary<string, LmntManifest> lmnts = null;
			// A page type with no registered elements supports nothing.
			if (!_fromPage.TryGetValue(pageType, out lmnts)) return false;
			return lmnts.ContainsKey(lmntType);
		}

		/// <summary>
		/// Register must run before any lookup can find the manifest. Duplicate keys make
		/// Dictionary.Add throw ArgumentException. The maps are filled in this order: XML root,
		/// optional roots, element type, then page map, so entries added before a duplicate stay in
		/// place. manifest.Page must be non-null because its name is taken here.
		/// </summary>
		public static void Register(LmntManifest manifest)
		{
			PrismNullArgumentException.VerifyNotNull(manifest, "manifest");
			// IsValid checks only that Element is set.
			if (!manifest.IsValid) throw new InvalidOperationException("Manifest is Invalid");

			if (!String.IsNullOrEmpty(manifest.XmlRoot))
				_fromXmlRoot.Add(manifest.XmlRoot, manifest);
			if (manifest.OptionalXmlRoots != null) 
			foreach (string xmlRoot in manifest.OptionalXmlRoots) {
				_fromXmlRoot.Add(xmlRoot, manifest);
			}
			_fromElementType.Add(manifest.Element.ToString(), manifest);

			Dictionary<string, LmntManifest> lmnts = null;
			// Each page type gets its inner map the first time a manifest for it is registered.
			if (!_fromPage.TryGetValue(manifest.Page.ToString(), out lmnts)) {
				lmnts = new Dictionary<string, LmntManifest>();
				_fromPage.Add(manifest.Page.ToString(), lmnts);
			}
			lmnts.Add(manifest.Element.ToString(), manifest);
		}

		public static DocumentWriter GetWriter(string ssid, IDocument document, SerializationMethod method, bool serializeHistory)
		{
			// This overload always passes true for isSavingQueryResult.
			return GetWriter(ssid, document, method, serializeHistory, true);
		}

		public static DocumentWriter GetWriter(string ssid, IDocument document, SerializationMethod method, bool serializeHistory, bool isSavingQueryResult)
		{
			LmntManifest lm = null;
			if (!_fromElementType.TryGetValue(document.GetType().ToString(), out lm))
				throw new InvalidOperationException(document.GetType() + " isn't registered with LmntManifest instance @ HierarchyFactory");

			DocumentWriter writer = null;
			try {

        // The manifest's writer type needs a constructor taking the ssid and the document.
        writer = (DocumentWriter)Activator.CreateInstance(lm.Writer, ssid, document);
				writer.ShouldSerializeHistory = serializeHistory;
				writer.SerializationMethod = method;
				// Only element document writers carry the query-result flag.
				if (writer is ElementDocumentWriter)
					(writer as ElementDocumentWriter).IsSavingQueryResult = isSavingQueryResult;

				// Grid document writers keep their own start element; every other writer starts at
				// the manifest's XmlRoot.
				if (!(writer is GridDocumentWriter))
					writer.StartElement = lm.XmlRoot;
			} catch (Exception ex) {
				throw new InvalidOperationException("Error creating " + lm.Writer + " for " + document.GetType() + " @ HierarchyFactory ", ex);
			}
			return writer;
		}

		public static DocumentReader GetReader(string ssid, string rootNode, string typeAttribute, IDocument parent, SerializationMethod method, bool deserializeHistory)
		{
			LmntManifest lm = null;
			// The type attribute is tried first as an element type name. Only when it is empty or
			// unregistered is rootNode looked up among the XML roots. For example, an empty
			// attribute with a registered root "x" resolves through "x".
			if (String.IsNullOrEmpty(typeAttribute) || !_fromElementType.TryGetValue(typeAttribute, out lm)) {
				if (!_fromXmlRoot.TryGetValue(rootNode, out lm))
					throw new InvalidOperationException(rootNode + " isn't registered with LmntManifest instance @ HierarchyFactory");		
			}

			DocumentReader reader = null;
			try {
				// The three-argument constructor must match the runtime types of the environment
				// and the parent. If none matches, the reader is built with the ssid and the
				// parent only.
				Type[] types = new Type[] { typeof(string), parent.GetEnvironment().GetType(), parent.GetType() };
				if (lm.Reader.GetConstructor(types) != null) {
					reader = (DocumentReader)Activator.CreateInstance(lm.Reader, ssid, parent.GetEnvironment(), parent);
				} else {
					reader = (DocumentReader)Activator.CreateInstance(lm.Reader, ssid, parent);
				}
				reader.IsDeserializeHistory = deserializeHistory;
				reader.SerializationMethod = method;

			} catch (Exception ex) {
				throw new InvalidOperationException("Error creating " + lm.Reader + " for " + rootNode + " @ HierarchyFactory ", ex);
			}
			return reader;
		}
		/// <summary>
		/// With no parent, the reader is built from the ssid and the environment, and history is
		/// never deserialized.
		/// </summary>
		public static DocumentReader GetReader(string ssid, string rootNode, string typeAttribute, Environment env, SerializationMethod method) {
			LmntManifest lm = null;
			if (String.IsNullOrEmpty(typeAttribute) || !_fromElementType.TryGetValue(typeAttribute, out lm)) {
				if (!_fromXmlRoot.TryGetValue(rootNode, out lm))
					throw new InvalidOperationException(rootNode + " isn't registered with LmntManifest instance @ HierarchyFactory");		
			}

			DocumentReader reader = null;
			try {
					reader = (DocumentReader)Activator.CreateInstance(lm.Reader, ssid, env);
				reader.IsDeserializeHistory = false;
				reader.SerializationMethod = method;

			} catch (Exception ex) {
				throw new InvalidOperationException("Error creating " + lm.Reader + " for " + rootNode + " @ HierarchyFactory ", ex);
			}
			return reader;
		}
	}
}
