/*
 * Converts a desktop element document into a service widget document, with the input and output
 * types fixed by the two generic arguments. Migrate is the entry point: it casts the input, builds
 * the output through CreateWidgetDocument, and then runs a fixed sequence of virtual steps that
 * subclasses override to supply widget-specific conversion. Shared attributes, scope data and
 * title style are copied first. The data, options and style hooks run between BeforeConvert and
 * AfterConvert. Options and title style are built as dynamic objects and stored on the output as
 * JSON strings.
 */
namespace Prism.Service.Migration
{
    using System;
    using System.Dynamic;

    using Prism.Service;
    using LanveRel.IntelliAppServices;
    using LanveRel.InformationSharing;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSourceManager.DataFormatting;
    using Prism.Runtime.AES.IntelliTheme;
    using LanveRel.InformationSourceManager.Abacus;
    using Prism.Dravovex;
    using LanveRel.InformationSourceManager;
    using LanveRel.IntelliAppServices.Data;
    using System.Drawing;
    using Newtonsoft.Json;

    public partial class WidgetMigratorBase<TInputWidget, TOutputWidget> : IWidgetMigrator
        where TInputWidget : ElementDocument
        where TOutputWidget : WidgetDocumentX
    {
        #region Public Properties

        /// <summary>
        /// Exposes the closed generic arguments at runtime through the non-generic interface.
        /// </summary>
        public Type SourceType
        {
            get { return typeof(TInputWidget); }
        }

        public Type TargetType
        {
            get { return typeof(TOutputWidget); }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Check if the desktop window can be migrated.
        /// By default true, but can be overriden in sub-classes.
        /// </summary>
        /// <param name="desktopWidget"></param>
        /// <returns></returns>
        protected virtual bool CanMigrate(TInputWidget desktopWidget)
        {
            return true;
        }

        /// <summary>
        /// Runs after title style is set and before ConvertData, so anything prepared here is
        /// visible to every later conversion step.
        /// </summary>
        protected virtual void BeforeConvert(TInputWidget desktopWidget, TOutputWidget serviceWidget)
        {
        }

        /// <summary>
        /// Runs last, after ConvertStyle, just before Migrate returns the document.
        /// </summary>
        protected virtual void AfterConvert(TInputWidget desktopWidget, TOutputWidget serviceWidget)
        {
        }

        /// <summary>
        /// Convert the widget's data, such as data source, category, value and series.
        /// </summary>
        /// <param name="desktopWidget"></param>
        /// <param name="serviceWidget"></param>
        protected virtual void ConvertData(TInputWidget desktopWidget, TOutputWidget serviceWidget)
        {
        }

        /// <summary>
        /// Convert the widget's options, such as titles, legends, markers, axis and labels, the service widget's options is correspondent with the chart options in the visualiztion model.
        /// </summary>
        /// <param name="desktopWidget"></param>
        /// <param name="serviceWidget"></param>
        protected virtual dynamic ConvertOptions(TInputWidget desktopWidget, TOutputWidget serviceWidget, dynamic options)
        {
            // Overrides that build their own options without calling this base lose the lock and
            // toolbar settings.
            options.isLocked = desktopWidget.IsLocked;
            options.showToolbar = desktopWidget.IsCanvasHeaderEnabled;
            return options;
        }

        protected virtual void SetCommonData(TInputWidget desktopWidget, TOutputWidget serviceWidget)
        {
            // The interface checks are independent, so a widget implementing several of them gets
            // every matching block applied.
            if (desktopWidget is IWidget)
                serviceWidget.IsInScopeHierarchy = ((IWidget)desktopWidget).IsInScopeHierarchy;

            if (desktopWidget is ISelectionWidget)
            {
                ISelectionWidget selectionWidget = (ISelectionWidget)desktopWidget;
                serviceWidget.ScopeBinding = selectionWidget.ScopeBinding;
                serviceWidget.IsAutoUpdateEnabled = selectionWidget.IsAutoUpdateEnabled;
            }

            if (desktopWidget is IWidgetV2)
            {
                IWidgetV2 widget = desktopWidget as IWidgetV2;
                Perspective scopeBlacklist = null;
                // The blacklist is copied only when a query builder exists and its blacklist is
                // non-null and non-empty; the target is assigned a clone rather than the desktop
                // instance.
                if (widget.Data.QueryBuilder != null)
                {
                    scopeBlacklist = widget.Data.QueryBuilder.ScopeBlacklist;
                    if (scopeBlacklist != null && !scopeBlacklist.IsEmpty)
                    {
                        serviceWidget.Data.QueryBuilder.ScopeBlacklist = (Perspective)scopeBlacklist.Clone();
                    }
                }
            }
        }

        protected virtual void ConvertStyle(TInputWidget desktopWidget, TOutputWidget serviceWidget)
        {
        }

        /// <summary>
        /// Requires the widget to implement IThemed, otherwise the cast throws. Returns 0 when the
        /// theme has no GridLabel font. Otherwise it returns the font height plus 2, rounded up: a
        /// height of 15.3 gives 17.3, then 18.
        /// </summary>
        protected int GetTitleHeight(TInputWidget desktopWidget)
        {
            var theme = ((IThemed)desktopWidget).Theme;
            var titleFontDef = theme.TryGetFontDef(ThemeFontDefs.GridLabel);
            if (titleFontDef == null)
                return 0;
            var defaultFont = GdiFontService.GetFont(titleFontDef.FontName, titleFontDef.FontSize, titleFontDef.FontStyle);
            return (int)Math.Ceiling(defaultFont.Height + 2d);
        }

        /// <summary>
        /// Defaults to the element's own width and height; subclasses may override to report a
        /// different size.
        /// </summary>
        protected virtual Size GetWidgetSize(TInputWidget desktopWidget)
        {
            return new Size(desktopWidget.Width, desktopWidget.Height);
        }

        protected virtual void SetTitleStyle(TInputWidget desktopWidget, TOutputWidget serviceWidget)
        {
            var theme = ((IThemed)desktopWidget).Theme;
            var themeBodyDef = theme.TryGetColorDef(ThemeBodyColorDefs.GridHeading);
            var titleFontDef = theme.TryGetFontDef(ThemeFontDefs.GridLabel);

            // Both definitions are needed, so if either is missing TitleStyle keeps whatever value
            // it already had.
            if (themeBodyDef == null || titleFontDef == null)
                return;

            Color color = titleFontDef.Color;
            dynamic titleStyle = newd.Activate().titleStyle();
            titleStyle.color = color.ToWebColorString();
            titleStyle.fontFamily = titleFontDef.FontName;
            titleStyle.width = "100%";
            // The hyphenated key goes through the indexer because it is not a valid member name;
            // an alignment of Center becomes "center".
            titleStyle["text-align"] = titleFontDef.TextAlign.ToHorizontalAlignment().ToString().ToLower();
            string backgroundColor = themeBodyDef.MainColor.ToWebColorString(WebColorTransparentMode.None);
            // The background is written only when the color conversion yields a string.
            if (backgroundColor != null)
                titleStyle.backgroundColor = backgroundColor;
            Font defaultTitleFont = GdiFontService.GetFont(titleFontDef.FontName, titleFontDef.FontSize, titleFontDef.FontStyle);
            // Uses the GDI font's Size with a "pt" suffix, so a 9-point font gives "9pt".
            titleStyle.fontSize = defaultTitleFont.Size.ToString() + "pt";
            titleStyle.height = GetTitleHeight(desktopWidget).ToString() + "px";
            // Regular is zero, so a non-zero masked result means the flag is set; Bold|Italic sets
            // both entries.
            if ((titleFontDef.FontStyle & FontStyle.Italic) != FontStyle.Regular)
                titleStyle.fontStyle = "italic";
            if ((titleFontDef.FontStyle & FontStyle.Bold) != FontStyle.Regular)
                titleStyle.fontWeight = "bold";
            // Reads ShowTitle from the output, so this depends on it being set earlier in Migrate.
            titleStyle.visible = serviceWidget.ShowTitle;
            serviceWidget.TitleStyle = ((dobject)titleStyle).ToJson();
        }

        /// <summary>
        /// Create a new widget document, by default a widget with empty options will be created.
        /// </summary>
        /// <param name="desktopWidget"></param>
        /// <param name="targetPage"></param>
        /// <returns></returns>
        protected virtual TOutputWidget CreateWidgetDocument(TInputWidget desktopWidget, object targetPage)
        {
            // TOutputWidget must have a public constructor accepting the target page and the
            // element's DID; otherwise CreateInstance throws.
            return (TOutputWidget)Activator.CreateInstance(typeof(TOutputWidget), targetPage, desktopWidget.DID);
        }

        #endregion

        #region IWidgetMigrator Methods

        public virtual bool CanMigrate(object desktopWidget)
        {
            // An object of another type makes the cast throw instead of returning false.
            return this.CanMigrate((TInputWidget)desktopWidget);
        }

        /// <summary>
        /// Migrate the desktop widget to the web widget
        /// </summary>
        /// <param name="desktopObject"></param>
        /// <param name="targetPage"></param>
        /// <returns></returns>
        public virtual object Migrate(object desktopObject, object targetPage)
        {
            TInputWidget desktopWidget = (TInputWidget)desktopObject;
            TOutputWidget serviceWidget = CreateWidgetDocument(desktopWidget, targetPage);

            // Copy the attributes
            this.SetCommonAttributes(desktopWidget, serviceWidget);
            this.SetCommonData(desktopWidget, serviceWidget);
            this.SetTitleStyle(desktopWidget, serviceWidget);

            // Convert the visualization
            this.BeforeConvert(desktopWidget, serviceWidget);
            this.ConvertData(desktopWidget, serviceWidget);

            // Options start from a fresh dynamic object. When the hook returns an empty object,
            // Options is not assigned and keeps whatever the created document already held.
            dynamic options = this.ConvertOptions(desktopWidget, serviceWidget, newd.Activate().options());
            if (!options.IsEmpty)
                serviceWidget.Options = ((dobject)options).ToJson();

            // Style conversion follows options, and AfterConvert sees the fully populated
            // document.
            this.ConvertStyle(desktopWidget, serviceWidget);
            this.AfterConvert(desktopWidget, serviceWidget);
            return serviceWidget;
        }

        #endregion
    }
}
