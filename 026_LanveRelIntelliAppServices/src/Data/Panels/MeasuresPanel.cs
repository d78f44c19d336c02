/*
 * Holds the measure items of a widget and can keep them in step with measure sets in other named
 * panels of the same host. A non-empty AutoSynchronizedPanelNames hooks HandleHostMetadataChanged
 * to the host's MetadataChanged event, and a null or empty one unhooks it. The handler dispatches
 * on the argument type: added, replaced or updated measure sets from a listed panel rebuild the
 * items through SyncModeReEvaluation, while a removed one clears the panel. CreateItem accepts
 * only measure members and single-member measure group sets. Serialization adds the panel names as
 * an optional element after the base content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Tools;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
namespace LanveRel.IntelliAppServices.Data.Panels
{
    /// <summary>
    /// Represent extraction of
    /// Measures panel from a <see cref="WidgetPanel"/>.
    /// </summary>
    public class MeasuresPanel : DataPanel
    {
        #region Fields
        /// <summary>
        /// Name of the panel
        /// </summary>
        public const string Name = "MEASURES";

        /// <summary>
        /// Lookup of the synchronized panel IDs, compared against item.Host.ID. It is built lazily
        /// on the first metadata event and reset to null by the AutoSynchronizedPanelNames setter.
        /// Because it is built with ToDictionary, duplicate names in the array throw
        /// ArgumentException at that point.
        /// </summary>
        private Dictionary<string, string> _autoSynchronizedPanelNamesMap;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public MeasuresPanel(WidgetData host)
            : this(host, MeasuresPanel.Name, null, null) { }



        /// <summary>
        /// Constructor
        /// </summary>
        public MeasuresPanel(WidgetData host, string[] autoSynchronizedPanelNames)
            : this(host, MeasuresPanel.Name, null, null)
        {
            // Assigning through the property, not the field, is what subscribes this panel to the
            // host's metadata events.
            this.AutoSynchronizedPanelNames = autoSynchronizedPanelNames;
        }
        /// <summary>
        /// Contructor
        /// </summary>
        public MeasuresPanel(WidgetData host, string id, int? minItems, int? maxItems) :
            base(host, id, minItems, maxItems)
        { }
        #endregion

        #region Private Members

        /// <summary>
        /// Makes the items mirror the "Members Of The Same Dimension" parameter of the set's
        /// MemberSlicer, in the parameter's order. A null set leaves the panel unchanged. A slicer
        /// of another type fails the cast. Example: items [A,B,C] with parameter [C,D] first drop A
        /// and B to give [C]. C already sits at index 0, then D is inserted at 1, giving [C,D].
        /// </summary>
        private void SyncModeReEvaluation(SetItem item)
        {
            if (item == null)
            {
                return;
            }

            var slicer = (MemberSlicer)item.Set.Slicer;
            var membersParameterValue = slicer.Parameters["Members Of The Same Dimension"].Value;

            // ToArray takes a snapshot so that Remove does not change the sequence being
            // enumerated.
            foreach (var dpi in this.Where(dpi => !membersParameterValue.ContainsUniqueId(dpi.Key)).ToArray())
            {
                Remove(dpi);
            }
            for (var cnt = 0; cnt < membersParameterValue.Count; cnt++)
            {
                DataPanelItem dpi;
                if (TryGetById(membersParameterValue[cnt].UniqueID, out dpi))
                {
                    dpi.UpdateAssignable(membersParameterValue[cnt], false);

                    // Positions before cnt already hold parameter members 0..cnt-1, so a found
                    // item is at cnt or later and Move only brings it forward.
                    var oldIndex = this.IndexOf(dpi);
                    if (oldIndex != cnt)
                    {
                        this.Move(oldIndex, cnt);
                    }
                }
                else
                {
                    this.Insert(cnt, membersParameterValue[cnt]);
                }
            }
        }
        private void HandleHostMetadataAdded(MetadataAddedArgs e)
        {
            // Only the first qualifying measure set among the added items is used. When none
            // qualifies, setItem is null and the sync returns without changes.
            var setItem = e.Items.OfType<SetItem>().Where(item => item.IsMeasures &&
                _autoSynchronizedPanelNamesMap.ContainsKey(item.Host.ID)).FirstOrDefault();
            SyncModeReEvaluation(setItem);
        }
        private void HandleHostMetadataRemoved(MetadataRemovedArgs e)
        {
            var setItem = e.Items.OfType<SetItem>().Where(item => item.IsMeasures &&
                _autoSynchronizedPanelNamesMap.ContainsKey(item.Host.ID)).FirstOrDefault();
            // Removing a synchronized measure set empties this panel instead of re-syncing it.
            if (setItem != null)
            {
                Clear();
            }
        }
        private void HandleHostMetadataReplaced(MetadataReplacedArgs e)
        {
            // Both the previous and the new item must be measure sets from listed panels,
            // otherwise the replacement is ignored.
            if (e.NewItem is SetItem && ((SetItem)e.NewItem).IsMeasures && _autoSynchronizedPanelNamesMap.ContainsKey(e.NewItem.Host.ID)
                && e.PreviousItem is SetItem && ((SetItem)e.PreviousItem).IsMeasures && _autoSynchronizedPanelNamesMap.ContainsKey(e.PreviousItem.Host.ID))
            {
                SyncModeReEvaluation((SetItem)e.NewItem);
            }
        }

        private void HandleHostMetadataItemUpdated(MetadataItemUpdatedArgs e)
        {
            if (!(e.Item is SetItem) || !((SetItem)e.Item).IsMeasures || !this._autoSynchronizedPanelNamesMap.ContainsKey(e.Item.Host.ID))
            {
                return;
            }

            this.SyncModeReEvaluation((SetItem)e.Item);
        }
        #endregion

        #region Public/Protected Members
        private static readonly string[] DefaultAutoSyncPanelNames = new string[0];
        /// <summary>
        /// True whenever synchronization names are set, because the items are then driven by the
        /// source panel's parameter.
        /// </summary>
        public bool IsReadonly { get { return _autoSynchronizedPanelNames != null && _autoSynchronizedPanelNames.Length > 0; } }
        private string[] _autoSynchronizedPanelNames = DefaultAutoSyncPanelNames;
        public string[] AutoSynchronizedPanelNames
        {
            get { return _autoSynchronizedPanelNames; }
            set
            {
                // Null is turned into the shared empty array, so the Length checks in IsReadonly
                // and Serialize never meet null.
                if (value == null)
                {
                    value = DefaultAutoSyncPanelNames;
                }
                // Subscription changes and the map reset happen only when UpdateOnChangeAndRaise
                // reports that the value changed.
                if (this.UpdateOnChangeAndRaise(ref _autoSynchronizedPanelNames, value, "AutoSynchronizedPanelNames"))
                {
                    if (value != null && value.Length > 0)
                    {
                        this.Host.MetadataChanged += HandleHostMetadataChanged;
                    }
                    else
                    {
                        this.Host.MetadataChanged -= HandleHostMetadataChanged;
                    }
                    // Forces the next metadata event to rebuild the lookup from the new names.
                    _autoSynchronizedPanelNamesMap = null;
                }
            }
        }

        private void HandleHostMetadataChanged(object sender, MetadataChangedArgs e)
        {
            if (_autoSynchronizedPanelNamesMap == null)
            {
                _autoSynchronizedPanelNamesMap = _autoSynchronizedPanelNames.ToDictionary(s => s);
            }

            if (e is MetadataAddedArgs)
            {
                HandleHostMetadataAdded((MetadataAddedArgs)e);
                return;
            }

            if (e is MetadataRemovedArgs)
            {
                HandleHostMetadataRemoved((MetadataRemovedArgs)e);
                return;
            }

            if (e is MetadataReplacedArgs)
            {
                HandleHostMetadataReplaced((MetadataReplacedArgs)e);
                return;
            }

            if (e is MetadataItemUpdatedArgs)
            {
                HandleHostMetadataItemUpdated((MetadataItemUpdatedArgs)e);
                return;
            }
        }

        public override DataPanelItem CreateItem(IAssignable assignable)
        {
            // if default member of a single dimension set it to be the item otherwise
            // leave item null.
            IMember item = null;

            // A group set holding exactly one member of a measure dimension yields that member. A
            // member whose parent dimension is a measure yields itself. Anything else gives a null
            // item.
            if (assignable is Set && (assignable as Set).IsGroup && (assignable as Set).Members.IsSingleMember && (assignable as Set).Dimensionality.DimensionType == DimensionTypes.Measure)
            {
                item = (assignable as Set).Members.Members[0];
            }
            else if (assignable is IMember && (assignable as IMember).ParentDimension != null && (assignable as IMember).ParentDimension.DimensionType == DimensionTypes.Measure)
            {
                item = (assignable as IMember);
            }

            if (item == null)
            {
                // Unsupported or non-measure assignables produce no item rather than an exception.
                return null;
            }

            return (new MeasureItem(this, item));
        }

        /// <summary>
        /// Broader than CreateItem: any Set or IMember passes here, yet CreateItem can still return
        /// null for it.
        /// </summary>
        public override bool IsSupported(IAssignable assignable)
        {
            return assignable is Set || assignable is IMember;
        }

        #endregion

        #region Widget V2.0 Specific
        /// <summary>
        /// Builds the legacy single-dimension panel. Example: MaxItems unset or 3 sets
        /// AcceptMultiElements to true, while MaxItems 1 sets it to false. Every item is read as a
        /// MeasureItem to collect its Measure.
        /// </summary>
        public override WidgetPanel oGetOldPanelInstace()
        {
            WidgetPanel oPanel = new WidgetPanel(PanelType.Measures);

            oPanel.HeaderCaption = "Measures";
            oPanel.IsSingleDimension = true;
            oPanel.CanBeEmpty = true;
            oPanel.AcceptMultiElements = !this.MaxItems.HasValue || this.MaxItems.Value > 1;

            MemberSlicer oSlicer = new MemberSlicer();
            for (int i = 0; i < this.Count; i++)
            {
                oSlicer.Parameters[0].Value.Append((this[i] as MeasureItem).Measure);
            }
            // The caption is set after all measures are appended, so it is derived from the
            // complete member list.
            oSlicer.Caption = MSTools.GetDefaultCaption(oSlicer);

            oPanel.Sets.Add(new Set(oSlicer));
            return oPanel;
        }
        public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            base.Deserialize(reader, attributes, ssid);
            // After the base content, the reader may be on this optional element. Attribute values
            // are taken by position and their names are ignored. Read then moves past the element.
            if (reader.Name.Equals("AutoSynchronizedPanelNames"))
            {
                var panelNames = new string[reader.AttributeCount];
                for (var i = 0; i < panelNames.Length; i++)
                {
                    panelNames[i] = reader.GetAttribute(i);
                }
                reader.Read();
                // Going through the property also subscribes to host metadata events when names
                // were read.
                this.AutoSynchronizedPanelNames = panelNames;
            }
        }

        public override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
        }
        public override void Serialize(XmlTextWriter writer, string ssid)
        {
            base.Serialize(writer, ssid);
            // The element is written only when names exist. Attributes are named a0, a1 and so on,
            // in array order, which Deserialize relies on by reading positionally.
            if (_autoSynchronizedPanelNames.Length > 0)
            {
                writer.WriteStartElement("AutoSynchronizedPanelNames");
                for (var i = 0; i < this.AutoSynchronizedPanelNames.Length; i++)
                {
                    writer.WriteAttributeString(string.Format("a{0}", i), this._autoSynchronizedPanelNames[i]);
                }

                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
