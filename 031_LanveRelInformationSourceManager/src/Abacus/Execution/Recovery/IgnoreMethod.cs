/*
 * Stateless RecoveryMethod subclass; like AbortMethod, it differs only by its type in
 * ExecutionItem.RecoveryMethod.
 */
namespace LanveRel.InformationSourceManager.Abacus.Execution.Recovery
{
    public class IgnoreMethod : RecoveryMethod
    {
        public IgnoreMethod()
        {
        }
    }
}
