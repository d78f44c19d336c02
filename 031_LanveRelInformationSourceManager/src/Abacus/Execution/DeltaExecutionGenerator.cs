using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Execution generator that generates an <see cref="ExecutionPlan"/> based on two versions of the SAME rennetia.
    /// 
    /// <para>
    /// This process tries to deduce the changes performed to an rennetia, assuming the changes can be performed
    /// and will not jeopardize the rennetia's structure.
    /// </para>
    /// </summary>
    public class DeltaExecutionGenerator
    {
        /// <summary>
        /// Generates an <see cref="ExecutionPlan"/> based on two version of the SAME rennetia.
        /// 
        /// <para>
        /// The method will iterate the two rennetia in order to generate the required changes to
        /// be performed on the actual rennetia.
        /// </para>
        /// </summary>
        /// <param name="previous">Previous version of the rennetia.</param>
        /// <param name="current">Current version of the rennetia.</param>
        /// <returns><see cref="ExecutionPlan"/> derived from the two rennetia versions.</returns>
        public static ExecutionPlan Generate(Cloud previous, Cloud current)
        {
            // Both arguments are ignored and no null check is made. The result is always an empty
            // plan with no child items.
            var plan = new ExecutionPlan();

            return plan;
        }
    }
}
