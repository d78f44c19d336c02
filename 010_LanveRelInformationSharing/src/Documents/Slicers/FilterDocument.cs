/*
 * Represents a filter as one criteria group document per AndOperator in the parameter's value
 * list, and keeps the children and that list in matching order. Groups are looked up by their
 * operator's UniqueID rather than by DID. The add, insert and remove helpers change the child
 * documents and the value list together, so the two stay paired by position. SetParameter rebuilds
 * or refreshes the groups from a new parameter. After group insert or remove commands finish, the
 * remove command's enabled state is recalculated.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Commands;

namespace LanveRel.InformationSharing.Documents.Slicers
{
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.InsertGroupCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.RemoveGroupCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.Commands.SetChildrenInContextCommand")]
    public class FilterDocument : ParameterDocument
    {
        /// <summary>
        /// Hides the base root node name, so a filter is written under "Filter" instead of
        /// "Parameter".
        /// </summary>
        public new const string _RootNode = "Filter";

        /// <summary>
        /// Constructors that receive a Parameter call SetParameter, which builds one criteria group
        /// per operator in it; the other constructors leave the children as the base left them.
        /// </summary>
        public FilterDocument(Parameter param, SlicerDocument parent) : base(param, parent)
        {
            this.SetParameter(param);
        }

        public FilterDocument(Parameter param, SlicerDocument parent, string DID)
            : base(param, parent, DID)
        {
            this.SetParameter(param);
        }

        public FilterDocument(SlicerDocument parent, string DID) : base(parent, DID)
        {
        }

        public FilterDocument(string title, IDocument parent, string DID) : base(title, parent, DID)
        {
        }

        public FilterDocument(IDocument parent, string did) : base(parent, did)
        {
        }

        /// <summary>
        /// Compares each child's AndOperator.UniqueID with id, not the child's DID, and returns the
        /// first match. It throws ArgumentException when nothing matches, including when there are
        /// no children.
        /// </summary>
        internal CriteriaGroupDocument GetGroup(string id)
        {
            for(int i = 0; i < this.Children.Count; i++)
            {
                CriteriaGroupDocument criteriaGrp = this.Children[i] as CriteriaGroupDocument;
                if (criteriaGrp.AndOperator.UniqueID.Equals(id))
                {
                    return criteriaGrp;
                }
            }
            throw new ArgumentException("Group not found!");
        }

        /// <summary>
        /// Searches the parameter's value list directly instead of the children. It returns null
        /// when no item has that UniqueID, or when the matching item is not an AndOperator.
        /// </summary>
        internal AndOperator GetAndOperator(string andOpID)
        {
            for(int i = 0; i < this.Parameter.Value.Count; i++)
            {
                if (this.Parameter.Value[i].UniqueID.Equals(andOpID))
                {
                    return this.Parameter.Value[i] as AndOperator;
                }
            }
            return null;
        }

        /// <summary>
        /// The id is an operator UniqueID. GetGroup must run while the group is still a child, so a
        /// missing id throws before anything is removed. The child is removed by its DID, then the
        /// operator is removed from the value list, and that DID is returned to the caller.
        /// </summary>
        internal string RemoveAndOperator(string id)
        {
            string uid = this.GetGroup(id).DID;
            this.RemoveDocumentChildren(new[] { uid });
            this.Parameter.Value.RemoveByUniqueId(id);
            return uid;
        }

        /// <summary>
        /// Reuses gDoc, pointed at the new operator, when one is passed, and creates a group
        /// otherwise. The ContainsKey check keeps a group whose DID is already among the children
        /// from being added twice. The operator is always appended to the end of the value list.
        /// </summary>
        internal CriteriaGroupDocument AddAndOperator(AndOperator andOp, CriteriaGroupDocument gDoc)
        {
            CriteriaGroupDocument criteriaGrp = gDoc;
            if (criteriaGrp == null)
            {
                criteriaGrp = new CriteriaGroupDocument(andOp, this);
            }
            else
            {
                criteriaGrp.UpdateOperator(andOp);
            }
            if(!this.Children.ContainsKey(criteriaGrp.DID))
            {
                this.Children.Add(criteriaGrp);
            }
            this.Parameter.Value.Append(andOp);

            return criteriaGrp;
        }

        /// <summary>
        /// Same as the overload above, except that a newly created group gets the given DID.
        /// </summary>
        internal CriteriaGroupDocument AddAndOperator(AndOperator andOp, string did, CriteriaGroupDocument gDoc)
        {
            CriteriaGroupDocument criteriaGrp = gDoc;
            if (criteriaGrp == null)
            {
                criteriaGrp = new CriteriaGroupDocument(andOp, this, did);
            }
            else
            {
                criteriaGrp.UpdateOperator(andOp);
            }
            if (!this.Children.ContainsKey(criteriaGrp.DID))
            {
                this.Children.Add(criteriaGrp);
            }
            this.Parameter.Value.Append(andOp);

            return criteriaGrp;
        }

        /// <summary>
        /// The group is moved to index in the children as the operator goes to index in the value
        /// list, so child order keeps matching value order after an insert.
        /// </summary>
        internal CriteriaGroupDocument InsertAndOperator(int index, AndOperator andOp, CriteriaGroupDocument gDoc)
        {
            CriteriaGroupDocument criteriaGrp = gDoc;
            if (criteriaGrp == null)
            {
                criteriaGrp = new CriteriaGroupDocument(andOp, this);
            }
            else
            {
                criteriaGrp.UpdateOperator(andOp);
            }
            if (!this.Children.ContainsKey(criteriaGrp.DID))
            {
                this.Children.Add(criteriaGrp);
            }
            // Example: with three children and a new group, the group is added at position 3,
            // moved to index 0, and the operator is inserted at 0 in the value list.
            this.Children.Move(this.Children.IndexOf(criteriaGrp), index);
            this.Parameter.Value.Insert(index, andOp);

            return criteriaGrp;
        }

        internal CriteriaGroupDocument InsertAndOperator(int index, AndOperator andOp, string did, CriteriaGroupDocument gDoc)
        {
            CriteriaGroupDocument criteriaGrp = gDoc;
            if (criteriaGrp == null)
            {
                criteriaGrp = new CriteriaGroupDocument(andOp, this, did);
            }
            else
            {
                criteriaGrp.UpdateOperator(andOp);
            }
            if (!this.Children.ContainsKey(criteriaGrp.DID))
            {
                this.Children.Add(criteriaGrp);
            }
            this.Children.Move(this.Children.IndexOf(criteriaGrp), index);
            this.Parameter.Value.Insert(index, andOp);

            return criteriaGrp;
        }

        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            if (source is RemoveGroupCommand || source is InsertGroupCommand)
            {
                // Group removal is enabled only while more than one group remains, so the last
                // group cannot be removed through that command.
                this.ContextCommands["Filter_RemoveGroup"].Enabled = this.Children.Count > 1;
            }
            base.OnCommandExecutionFinished(source, e);
        }

        internal override void SetParameter(Parameter param)
        {
            // The base call runs first, so Parameter, name and title already reflect param before
            // the groups are touched.
            base.SetParameter(param);
            
            // When the counts match, each existing group is repointed at the operator at the same
            // position, which keeps the existing child documents. For example, with two children
            // and three operators, all children are cleared and three new groups are built.
            if(param.Value.Count == this.Children.Count)
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    (this.Children[i] as CriteriaGroupDocument).UpdateOperator(param.Value[i] as AndOperator);
                }
            }
            else
            {
                this.ClearChildDocuments();
                for (int i = 0; i < param.Value.Count; i++)
                {
                    new CriteriaGroupDocument(param.Value[i] as AndOperator, this);
                }
            }
        }

        public override void Serialize(string ssid, bool shouldSerializeHistory, System.Xml.XmlTextWriter writer)
        {
            // Writing is delegated to FilterDocumentWriter.
            new FilterDocumentWriter(ssid, this, shouldSerializeHistory).Serialize(writer);
        }
    }
}
