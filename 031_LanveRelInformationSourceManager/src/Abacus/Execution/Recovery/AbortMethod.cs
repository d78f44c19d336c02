/*
 * Stateless RecoveryMethod subclass; only its type sets it apart when stored in
 * ExecutionItem.RecoveryMethod.
 */
namespace LanveRel.InformationSourceManager.Abacus.Execution.Recovery
{
    public class AbortMethod : RecoveryMethod
    {
        public AbortMethod()
        {
        }
    }
}
