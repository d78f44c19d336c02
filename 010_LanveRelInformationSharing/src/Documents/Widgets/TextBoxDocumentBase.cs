/*
 * Base class for text-box widgets. It draws them with the theme's search-box border and body
 * definitions, each paired with its focus counterpart, and uses the Input font. It also holds a
 * watermark string that raises change notification.
 */
using System;
using System.Windows;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.MetadataRefresh;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Serialization;
using Prism.Libraries.QuestionComposition.Tools;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Documents.Widgets {
	public class TextBoxDocumentBase : WidgetDocumentV2 {
		public TextBoxDocumentBase(string title, IContext parent) : base(title, parent) { }
		public TextBoxDocumentBase(IContext parent) : this(String.Empty, parent) { }
		public TextBoxDocumentBase(IContext parent, string DID) : base(parent, DID) { }
		public TextBoxDocumentBase(Environment env, string DID) : base(env, DID) { }
		
		/// <summary>
		/// This value is used until a constructor assigns WaterMark; both subclasses replace it in
		/// their constructors.
		/// </summary>
		private String _watermark = "...";

		/// <summary>
		/// These getters return fixed theme definitions and ignore the fields that the base's
		/// internal setters write, so assigning a contexted definition does not change what a text
		/// box reports.
		/// </summary>
		public override ThemeBorderDef ContextedBorderDefinition {
			get { return this.Theme[ThemeBorderDefs.SearchBoxBorderDef, ThemeBorderDefs.FocusSearchBoxBorderDef]; }
		}

		public override ThemeColorDef ContextedBodyColorDefinition {
			get { return this.Theme[ThemeBodyColorDefs.SearchBoxBodyDef, ThemeBodyColorDefs.FocusSearchBoxBodyDef]; }
		}

		public override ThemeFontDef ContextedFontDefinition {
			get { return this.Theme.GetFontDef(ThemeFontDefs.Input); }
		}

		public String WaterMark {
			get { return _watermark; }
			set {
				// The field is passed by reference so the helper can write it; its bool result,
				// which WidgetDocumentV2 uses to decide whether to refresh theme commands, is not
				// needed here.
				this.UpdateOnChangeAndRaise(ref _watermark, value);
			}
		}
	}
}
