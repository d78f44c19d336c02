/*
 * Extends DataPanelAttribute with a list of other panel names. Every constructor funnels into the
 * four-argument one.
 */
using System;

namespace LanveRel.IntelliAppServices.Data
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class MeasuresDataPanelAttribute : DataPanelAttribute
    {
        /// <summary>
        /// Passes an empty array so the names list is empty rather than null.
        /// </summary>
        public MeasuresDataPanelAttribute(Type panelType): this(panelType, new string[]{}){}
        public MeasuresDataPanelAttribute(Type panelType, params string[] autoSynchornizedPanelNames)
            : this(panelType, null, null, autoSynchornizedPanelNames)
        {
        }

        public MeasuresDataPanelAttribute(Type panelType, string panelCaption, string panelDesc, params string[] autoSynchornizedPanelNames)
            :base(panelType, panelCaption, panelDesc)
        {
            // Stored as given; passing null explicitly for the params array leaves the property
            // null.
            AutoSynchronizedPanelNames = autoSynchornizedPanelNames;
        }

        public string[] AutoSynchronizedPanelNames { get; set; }

        private bool? _allowMulti;

    }

}
