// Stand-in for DevExpress ASP.NET base classes (namespaces DevExpress.Web.ASPxClasses, .Internal, DevExpress.Web.ASPxPager,
// DevExpress.XtraPrinting, DevExpress.Data.Labels): the web control base with its script/style registration hooks.
// This stand-in ships no client scripts or style sheets, so the hooks register nothing and the controls render
// plain HTML.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxClasses.Internal
{
	public interface ISkinOwner { }

	/// <summary>Collects the client-side state (hover/pressed/disabled) items of a control.</summary>
	public class StateScriptRenderHelper
	{
		public StateScriptRenderHelper() { Items = new List<string>(); }
		public List<string> Items { get; private set; }
	}

	public class LoadingPanelControl : WebControl
	{
		public LoadingPanelControl() : base(HtmlTextWriterTag.Div) { }
	}
}

namespace DevExpress.Web.ASPxClasses
{
	using DevExpress.Web.ASPxClasses.Internal;

	public interface IPropertiesOwner { }

	public class AppearanceStyleBase : Style { }

	public class StylesBase
	{
		public StylesBase(ISkinOwner owner) { Owner = owner; }
		public ISkinOwner Owner { get; private set; }
	}

	public class SettingsLoadingPanel
	{
		public SettingsLoadingPanel(IPropertiesOwner owner) { Owner = owner; }
		public IPropertiesOwner Owner { get; private set; }
		public string Text { get; set; }
	}

	/// <summary>Base of the DevExpress web controls.</summary>
	public abstract class ASPxWebControl : WebControl, IPropertiesOwner, ISkinOwner
	{
		protected ASPxWebControl() : base(HtmlTextWriterTag.Div) { EnableCallBacks = true; }

		public bool EnableCallBacks { get; set; }

		protected virtual void RegisterPressedIncludeScripts() { }
		protected virtual void RegisterDefaultRenderCssFile() { }
		protected virtual void RegisterDefaultSpriteCssFile() { }
		protected virtual void RegisterDragAndDropUtilsScripts() { }
		protected virtual void RegisterHoverIncludeScripts() { }
		protected virtual void RegisterHoverStartupScripts() { }
		protected virtual void RegisterIncludeScripts() { }
		protected virtual void RegisterLinkStyles() { }
		protected virtual void RegisterDialogUtilsScripts() { }
		protected virtual void RegisterPopupFilterWindowScripts() { }
		protected virtual void RegisterPostBackScripts() { }
		protected virtual void RegisterPopupUtilsScripts() { }
		protected virtual void RegisterPressedStartupScripts() { }
		protected virtual void RegisterRelatedControlManagerScripts() { }
		protected virtual void RegisterScriptBlocks() { }
		public virtual void RegisterStyleSheets() { }
		protected virtual void RegisterStandaloneScriptBlocks() { }
		protected virtual void RegisterSystemCssFile() { }
		protected virtual void RenderStyleSheet(HtmlTextWriter writer) { }
		protected virtual void RenderIncludeScripts(HtmlTextWriter writer) { }
		protected virtual void RenderScriptBlocks(HtmlTextWriter writer) { }
		protected virtual void RaiseBeforeGetCallbackResult() { }
		protected virtual IDictionary<string, object> GetCustomJSProperties() { return new Dictionary<string, object>(); }
		protected virtual void MergeDisableStyle(AppearanceStyleBase style, bool enabled, AppearanceStyleBase disabledStyle, bool mergeWithoutBorders)
		{
			if (!enabled && disabledStyle != null) style.MergeWith(disabledStyle);
		}
		protected virtual void PerformCallbackOrPostBack(string eventArgument) { }
		protected virtual void AddDisabledItems(StateScriptRenderHelper helper) { }
		protected virtual void AddHoverItems(StateScriptRenderHelper helper) { }
		protected virtual void AddPressedItems(StateScriptRenderHelper helper) { }
		/// <summary>
		/// These loading-panel factories return null in this stub, while DevExpress creates and
		/// returns the cell, div or panel, so a caller here gets no loading panel.
		/// </summary>
		protected virtual TableCell CreateLoadingPanelTemplateCell(TableRow parent) { return null; }
		protected virtual WebControl CreateLoadingDiv(WebControl parent) { return null; }
		protected virtual LoadingPanelControl CreateLoadingPanelInternal(WebControl parent, bool isStandAloneControl) { return null; }
		protected virtual LoadingPanelControl CreateLoadingPanelInternal(WebControl parent, bool isStandAloneControl, bool generateTextCellID) { return null; }
		protected virtual void PrepareLoadingDiv(WebControl loadingDiv) { }
		protected virtual void PrepareLoadingPanel(LoadingPanelControl loadingPanel) { }
		/// <summary>
		/// Every Need, Has and Is query in this stub returns false except IsCallBacksEnabled, which
		/// follows EnableCallBacks, while DevExpress answers these from the control's settings and
		/// state.
		/// </summary>
		protected virtual bool NeedLoadClientState() { return false; }
		protected virtual bool NeedVerifyRenderingInServerForm() { return false; }
		protected virtual bool NeedRenderIFrameBehindPopupElement() { return false; }
		protected virtual SettingsLoadingPanel CreateSettingsLoadingPanel() { return new SettingsLoadingPanel(this); }
		protected virtual bool HasPressedScripts() { return false; }
		protected virtual bool HasClientInitialization() { return false; }
		protected virtual bool HasFunctionalityScripts() { return false; }
		protected virtual bool HasHoverScripts() { return false; }
		protected virtual bool HasDataInViewState() { return false; }
		protected virtual bool HasLoadingDiv() { return false; }
		protected virtual bool HasLoadingPanel() { return false; }
		protected virtual bool HasRenderCssFile() { return false; }
		protected virtual bool HasSpriteCssFile() { return false; }
		protected virtual bool IsCallBacksEnabled() { return EnableCallBacks; }
		public virtual bool IsClientSideAPIEnabled() { return false; }
		protected virtual bool IsClientSideEventsStoreToViewState() { return false; }
		protected virtual bool IsAccessibilityCompliant() { return false; }
		protected virtual bool IsScriptEnabled() { return false; }
		protected virtual bool IsServerSideEventsAssigned() { return false; }
		protected virtual bool IsStylesStoreToViewState() { return false; }
		protected virtual bool IsImagesStoreToViewState() { return false; }
		protected virtual bool IsSettingsLoadingPanelStoreToViewState() { return false; }
		/// <summary>Builds the child control tree before render.</summary>
		protected virtual void PrepareControlHierarchy() { }
		protected virtual void SetCallbackStateFieldValue(string value) { }
		protected virtual IStateManager[] GetStateManagedObjects() { return new IStateManager[0]; }
		protected virtual void LoadClientState(string state) { }
		protected virtual string SaveClientState() { return null; }
		public override void ApplyStyleSheetSkin(Page page) { base.ApplyStyleSheetSkin(page); }
		protected override Style CreateControlStyle() { return new AppearanceStyleBase(); }
	}
}

namespace DevExpress.Web.ASPxPager
{
	/// <summary>Paging of the rows of a pivot grid.</summary>
	public class PivotGridPagerSettings
	{
		public PivotGridPagerSettings() { RowsPerPage = 10; }
		public int PageIndex { get; set; }
		public int RowsPerPage { get; set; }
		public bool Visible { get; set; }
	}
}

namespace DevExpress.XtraPrinting
{
	/// <summary>Text alignment of exported cells (the suite imports this namespace and calls nothing in it).</summary>
	public enum TextAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }
}

namespace DevExpress.Data.Labels
{
	/// <summary>Placement of data labels (the suite imports this namespace and calls nothing in it).</summary>
	public enum LabelPosition { Auto, Inside, Outside }
}
