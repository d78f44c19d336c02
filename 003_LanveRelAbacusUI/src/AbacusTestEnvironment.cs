/*
 * Test environment: a modal manager environment with no added behavior.
 */
namespace LanveRel.Abacus.UI
{
    public class AbacusTestEnvironment : RenneTiaManagerModalEnvironment
    {
        public AbacusTestEnvironment()
            : base()
        { }
    }
}
