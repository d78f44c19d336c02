/*
 * Stores a calculated member in the repository. Write emits its XML through
 * CalculatedMemberWriter, and CreateObjectProperties adds the file properties that
 * CalculatedMemberRepositoryReader needs to find the data source again.
 */
using System;

using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;

using LanveRel.InformationSourceManager.Documents;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Tools;

using System.Xml;

namespace LanveRel.InformationSourceManager.RepositorySerialization
{
    public class CalculatedMemberRepositoryWriter : IRepositoryWriter, IWriter
    {
        public void Write(object o, XmlTextWriter writer)
        {

            // Every Set the seeker reaches under the member has ClearMembers called before
            // writing, so the caller's object is changed in place. The context is generated
            // without a data source, unlike in the reader.
            TypeErrorException.CheckType<CalculatedMember>(o);

            GenericHandler<Set> clearMembersAction = (Set s, object[] args) => s.ClearMembers();

            IAssignableSeeker<Set> seeker = new Prism.Libraries.QuestionComposition.Tools.IAssignableSeeker<Set>(clearMembersAction, false);
            seeker.Drill((Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable)o);
            
            SerializationContext c = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
            CalculatedMemberWriter calculatedMemberWriter = new CalculatedMemberWriter();
            calculatedMemberWriter.Write(o, writer, c, SerializationType.RepositoryWriter);
        }

        /// <summary>
        /// Only a CalculatedMember is accepted; anything else throws ArgumentException.
        /// DataSourceDID holds the parent data source's Tag, which the reader passes to
        /// GetDataSource. Tag is stored only when it is a string.
        /// </summary>
        public void CreateObjectProperties(object o, IPropertyDictionary props)
        {
            if (!(o is CalculatedMember))
            {
                throw new ArgumentException("Excepting Set object");
            }

            CalculatedMember m = o as CalculatedMember;

            props.AddNew("DataSourceName", m.ParentDimension.ParentDataSource.Name);
            if (m.Tag is string) { props.AddNew("Tag", m.Tag.ToString()); }

            props.AddNew("DataSourceDID", m.ParentDimension.ParentDataSource.Tag);
            props.AddNew("Dimensionality", m.ParentDimension.UniqueName);
            // The dimension type is stored as its integer value in text, for example an enum value
            // of 2 becomes "2".
            props.AddNew("DimType", ((int)m.ParentDimension.DimensionType).ToString());
        }
    }
}
