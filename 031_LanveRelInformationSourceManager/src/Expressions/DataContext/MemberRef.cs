namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    /// <summary>
    /// Represents a general member reference
    /// </summary>
    public abstract class MemberRef : UalRefBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MemberRef"/> class.
        /// </summary>
        public MemberRef()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberRef"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public MemberRef(string name) : base(name) 
        {
        }
    }
}
