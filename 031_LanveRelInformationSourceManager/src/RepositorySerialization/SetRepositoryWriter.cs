/*
 * Stores a Set in the repository. Write emits its XML through SetWriter after clearing members,
 * and CreateObjectProperties records the owner, the group flag and the data source details that
 * SetRepositoryReader uses to locate the source.
 */
using System;

using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;

using LanveRel.InformationSourceManager.Documents;

using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Serialization;  
using Prism.Libraries.QuestionComposition.Tools;


using System.Xml;

namespace LanveRel.InformationSourceManager.RepositorySerialization
{
    public class SetRepositoryWriter : IRepositoryWriter, IWriter
    {   
        public void Write(object o, XmlTextWriter writer)
        {
            TypeErrorException.CheckType<Set>(o);
            
            SerializationContext c = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
            SetWriter sw = new SetWriter();

            // ClearMembers runs on every Set the seeker reaches from the object, which changes the
            // caller's set before SetWriter runs.
            GenericHandler<Set> clearMembersAction = (Set s, object[] args) => s.ClearMembers();
            new IAssignableSeeker<Set>(clearMembersAction, false).Drill((Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable)o);
            
            sw.Write(o, writer, c, SerializationType.RepositoryWriter);
        }

        public void CreateObjectProperties(object o, IPropertyDictionary props)
        {
            if (!(o is Set))
            {
                throw new ArgumentException("Excepting Set object");
            }

            Set s = o as Set;
            // A null Owner is replaced on the set itself with an empty string, so SetOwner always
            // has a string value.
            if (s.Owner == null) { s.Owner = string.Empty; }
            // IsGroup is stored with an empty value; its presence alone marks a group.
            if (s.IsGroup) { props.AddNew("IsGroup", string.Empty); }

            props.AddNew("SetOwner", s.Owner);
            props.AddNew("DataSourceName", s.Dimensionality.ParentDataSource.Name);
            props.AddNew("DataSourceDID", s.Dimensionality.ParentDataSource.Tag);
            // This stores the dimension's UniqueID, whereas the calculated-member writer stores
            // UniqueName.
            props.AddNew("Dimensionality", s.Dimensionality.UniqueID);
            props.AddNew("DimType", ((int)s.Dimensionality.DimensionType).ToString());
        }
    }
}
