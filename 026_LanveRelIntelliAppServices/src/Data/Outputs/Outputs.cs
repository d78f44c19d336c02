/*
 * A List of OutputBase items, with an optional initial capacity and no extra behaviour.
 */
namespace LanveRel.IntelliAppServices.Data.Outputs
{
    using System.Collections.Generic;

    public class Outputs : List<OutputBase>
    {
        public Outputs()
        { 
        }

        public Outputs(int capacity)
            : base(capacity)
        {
        }
    }
}
