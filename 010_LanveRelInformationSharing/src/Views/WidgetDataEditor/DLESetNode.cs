/*
 * A tree node that displays a Set, which it keeps in Tag. The node's icon depends on whether a
 * relationship is attached, and its caption is built from the set's members. It also records
 * whether any dimension reached from the set is dead. Clone builds a new node through the same
 * constructor and then clones each child node into it.
 */
namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    using LanveRel.InformationSourceManager;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.IntelliAppServices.Relationships;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Tools;
    using Prism.Runtime.Common.Resources;

    public class DLESetNode : CustomTreeNode
    {
        private WidgetToWidgetRelationship _relationship;

        internal DLESetNode(Set set)
            : this(set, null)
        {
        }

        internal DLESetNode(Set set, WidgetToWidgetRelationship relationship)
            : base(set.Dimensionality.Caption, set.Dimensionality.UniqueID)
        {
            this.Tag = set;
            this.Implementation = new EditorViewCustomTreeNodeImplementation();

            // With no relationship, the icon comes from the set itself. With a relationship, the
            // fixed apply-scope image is used.
            if (relationship == null) // Normal Sets
                this.Image = ISImages.GetSetImageSmall(set);
            else
                this.Image = ResourceExtractor.GetImage("Actions.apply_scope.png"); 

            // There are three caption cases. A single member gives "Dimensionality: member". A
            // custom group with members shows its first and last members, so members A, B and C
            // give "Dimensionality: A … C". Anything else uses the set's own caption.
            if (set.HasMembers && set.Members.IsSingleMember)
            {
                this.Caption = set.Dimensionality + ": " + (set.Members.Parameters["Members Of The Same Dimension"].Value[0] as IMember).Caption;
            }
            else if (set.HasMembers && set.IsCustomGroup && set.Members.Parameters["Members Of The Same Dimension"].Value.Count > 0)
            {
                var list = set.Members.Parameters["Members Of The Same Dimension"].Value;
                this.Caption = set.Dimensionality + ": " + (list[0] as IMember).Caption + " … " + (list[list.Count - 1] as IMember).Caption;
            }
            else
            {
                this.Caption = set.Caption;
            }

            // The callback ORs each dimension's dead flag into HasDeadDimension. Once one dead
            // dimension sets the flag, later dimensions cannot clear it.
            new IAssignableSeeker<IDimension>((d, args) =>
            {
                this.HasDeadDimension |= d.IsDeadDimension;

            }, true).Drill(set);

            this._relationship = relationship;
        }

        /// <summary>
        /// This is assigned only during construction.
        /// </summary>
        public bool HasDeadDimension { get; private set; }

        public WidgetToWidgetRelationship Relationship
        {
            get { return this._relationship; }
        }

        /// <summary>
        /// This returns null if Tag has been replaced with something other than a Set.
        /// </summary>
        public Set Set
        {
            get { return this.Tag as Set; }
        }

        public override object Clone()
        {
            // The constructor recomputes the caption, image and dead flag from the Set. Any
            // Caption change made after construction is therefore not carried into the clone.
            var clone = new DLESetNode(this.Set, this._relationship);
            if (this.HasNodes)
                for (int i = 0; i < this.Nodes.Count; i++)
                    clone.Nodes.Add(this.Nodes[i].Clone() as CustomTreeNode);
            return clone;
        }
    }
}
