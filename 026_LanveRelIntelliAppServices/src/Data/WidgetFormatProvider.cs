/*
 * Base for widget-specific visual format providers. The public IVisualFormatProvider members cast
 * the incoming MetadataFormat to WidgetMetadataFormat and forward to abstract overloads that
 * derived classes implement. CreateInstance(VisualFormatMetadata) first finds the widget's panel
 * item for the metadata and wraps it, or passes null when none matches. The static factories
 * choose the concrete provider from a FormatProviderAttribute on the widget's class and build it
 * by reflection with the widget and a ref resolver.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;

namespace LanveRel.IntelliAppServices.Data
{
    public abstract class WidgetFormatProvider<TWidget> : XmlAble, IVisualFormatProvider
        where TWidget : IWidgetV2
    {
        #region Constructors

        /// <summary>
        /// The widget must be non-null, while the resolver is stored without a check and may be
        /// null.
        /// </summary>
        protected WidgetFormatProvider(TWidget widget, WidgetUalRefsProvider ualResolver)
        {
            PrismNullArgumentException.VerifyNotNull(widget, nameof(widget));
            Widget = widget;
            UalResolver = ualResolver;
        }

        #endregion //Constructors

        #region Properties

        public WidgetUalRefsProvider UalResolver { get; private set; }
        public TWidget Widget { get; private set; }

        #endregion //Properties

        #region Methods

        #region Abstract

        protected abstract VisualFormat CreateInstance(VisualFormatMetadata visualFormatMetadata, WidgetMetadataFormat widgetMetadataFormat);
        protected abstract IEnumerable<VisualFormat> GetSupportedVisualFormats(WidgetMetadataFormat metadata);
        protected abstract IEnumerable<StyleProperty> GetSupportedStyleProperties(WidgetMetadataFormat metadata);
        protected abstract IEnumerable<StyleProperty> GetSupportedExplicitFormatProperties(WidgetMetadataFormat metadata);
        protected abstract IEnumerable<VisualFormatMetadata> GetSupportedVisualFormatsMeadata(WidgetMetadataFormat metadata);

        #endregion //Abstract

        public IEnumerable<VisualFormatMetadata> GetSupportedVisualFormatsMeadata(MetadataFormat metadata)
        {
            // An explicit cast, as in the three forwarders below: a MetadataFormat that is not a
            // WidgetMetadataFormat throws InvalidCastException, while null passes through as null.
            return GetSupportedVisualFormatsMeadata((WidgetMetadataFormat) metadata);
        }

        public VisualFormat CreateInstance(VisualFormatMetadata metadata)
        {
            WidgetMetadataFormat widgetMetadataFormat = null;
            // The first panel item whose assignable UniqueID equals the metadata item's UniqueID
            // is used; a null metadata or MetadataItem throws here.
            var dataItem = Widget.Data.Panels.EnumerateAll().Where(item => item.Assignable.UniqueID == metadata.MetadataItem.UniqueID).FirstOrDefault();

            // With no match the derived CreateInstance receives a null WidgetMetadataFormat; a
            // match gets a format with an empty format collection.
            if (dataItem != null)
                widgetMetadataFormat = new WidgetMetadataFormat(dataItem, Enumerable.Empty<VisualFormat>());


            return this.CreateInstance(metadata, widgetMetadataFormat);
        }

        public IEnumerable<VisualFormat> GetSupportedVisualFormats(MetadataFormat metadata)
        {
            return GetSupportedVisualFormats((WidgetMetadataFormat)metadata);
        }

        public IEnumerable<StyleProperty> GetSupportedStyleProperties(MetadataFormat metadata)
        {
            return GetSupportedStyleProperties((WidgetMetadataFormat)metadata);
        }

        public IEnumerable<StyleProperty> GetSupportedExplicitFormatProperties(MetadataFormat metadata)
        {
            return GetSupportedExplicitFormatProperties((WidgetMetadataFormat)metadata);
        }

        /// <summary>
        ///     Factory for creating <see cref="IVisualFormatProvider" />.
        /// </summary>
        /// <param name="wdata">The w data.</param>
        /// <param name="attributedWidget"> The widget with <see cref="FormatProviderAttribute" /> attached. </param>
        /// <returns></returns>
        public static IVisualFormatProvider CreateInstance(WidgetData wdata, IWidget attributedWidget)
        {
            // Builds a fresh resolver over the same widget data, so ref lookups see that data's
            // panels and siblings.
            return CreateInstance(wdata, new WidgetUalRefsProvider(wdata), attributedWidget);
        }

        /// <summary>
        ///     Factory for creating <see cref="IVisualFormatProvider" />.
        /// </summary>
        /// <param name="wdata">The w data.</param>
        /// <param name="ualProvider">The ual provider.</param>
        /// <param name="attributedWidget"> The widget with <see cref="FormatProviderAttribute" /> attached. </param>
        /// <returns></returns>
        public static IVisualFormatProvider CreateInstance(WidgetData wdata, WidgetUalRefsProvider ualProvider, IWidget attributedWidget)
        {
            PrismNullArgumentException.VerifyNotNull(wdata, nameof(wdata));
            // A null widget falls back to the data's Host, so the attribute is read from the
            // hosting widget's type.
            if (attributedWidget == null)
            {
                attributedWidget = wdata.Host;
            }
            // Only attributes declared directly on the runtime type count, since inherit is false;
            // if several are found, the first is used.
            var formatProviderAttribute = attributedWidget.GetType().GetCustomAttributes(typeof(FormatProviderAttribute), false)
                .OfType<FormatProviderAttribute>()
                .FirstOrDefault();

            if (formatProviderAttribute == null)
            {
                throw new NullReferenceException(string.Format("The widget, '{0}', is not decorated with FormatProviderAttribute.", attributedWidget.GetType()));
            }

            // Activator needs a public constructor on the attribute's type that accepts the widget
            // and the resolver in this order; the cast throws if the created object is not an
            // IVisualFormatProvider.
            return (IVisualFormatProvider)Activator.CreateInstance(formatProviderAttribute.Type, attributedWidget, ualProvider);
        }

        #endregion //Methods
    }
}
