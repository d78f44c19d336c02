/*
 * Pairs a panel item with its visual formats: the item's assignable and the formats go to the base
 * MetadataFormat, and the item itself stays available through Item.
 */
using System.Collections.Generic;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.IntelliAppServices.Data
{
    public class WidgetMetadataFormat : MetadataFormat
    {
        #region Constructors

        public WidgetMetadataFormat(DataPanelItem item, BindableCollection<VisualFormat> formats)
            : base(item.Assignable, formats)
        {
            PrismNullArgumentException.VerifyNotNull(item, nameof(item));
            Item = item;
        }

        public WidgetMetadataFormat(DataPanelItem item, IEnumerable<VisualFormat> formats)
            : this(item, new BindableCollection<VisualFormat>(formats)) { }

        #endregion //Constructors

        #region Properties

        public DataPanelItem Item { get; private set; }

        #endregion //Properties
    }
}
