using System;

namespace Prism.Service.Migration
{
    /// <summary>
    /// Indicates that a class has a corresponding migrator
    /// </summary> 
    [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
    public class MigratorAttribute : Attribute
    {
        /// <summary>
        /// AllowMultiple lets one class carry several of these, one per migrator type it is
        /// associated with.
        /// </summary>
        public MigratorAttribute( Type migratorType )
        {
            // The type is stored as given; no null check or base-type check is done here.
            MigratorType = migratorType;
        }

        /// <summary>
        /// The type of the migrator.
        /// </summary>
        public Type MigratorType { get; set; }
    }
}
