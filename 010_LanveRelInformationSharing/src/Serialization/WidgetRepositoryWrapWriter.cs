using System;
using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;
using Prism.Runtime.Common.Serialization;
using System.Xml;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Provides repository file writer, which allows serialization of <see cref="WidgetRepositoryWrap"/>
    /// object.
    /// </summary>
    public class WidgetRepositoryWrapWriter : IRepositoryWriter, IWriter
    {
        #region IRepositoryWriter Members

        /// <summary>
        /// Writes the specified object, which has been added into local repository.
        /// </summary>
        /// <param name="o">The object.</param>
        /// <param name="writer">The writer.</param>
        public void Write(object o, XmlTextWriter writer)
        {
            (o as WidgetRepositoryWrap).Write(writer);
        }

        /// <summary>
        /// Creates the object properties. Properties are based on provided object.
        /// </summary>
        /// <param name="o">The source object.</param>
        /// <param name="props">The properties object.</param>
        public void CreateObjectProperties(object o, IPropertyDictionary props)
        {
            WidgetRepositoryWrap wrap = o as WidgetRepositoryWrap;
            // Index 1 of SiblingsPropertyNames is "DataSourceDID", the key used by the sibling
            // queries.
            props.AddNew(WidgetRepositoryWrap.SiblingsPropertyNames[1], wrap.DatasourceId);

            props.AddNew(WidgetRepositoryWrap.WidgetTypePropertyName, wrap.Type);
            props.AddNew(WidgetRepositoryWrap.AppearanceTypePropertyName, wrap.Appearance.ToString());
            // Stored as "width;height"; the file constructor splits on ';' in this same order.
            props.AddNew(WidgetRepositoryWrap.SizePropertyName, wrap.Size.Width + ";" + wrap.Size.Height);
        }

        #endregion
    }
}
