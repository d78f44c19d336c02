/*
 * Event data that pairs an IntelliParameter with its IntelliValues; both properties can still be
 * replaced after construction.
 */
using System;

namespace LanveRel.IntelliAppServices.Parameters   
{
    public class IntelliParameterEventArgs : EventArgs
    {
        public IntelliParameterEventArgs( IntelliParameter p, IntelliValues v )
        {
            Parameter = p;
            Values = v;
        }

        public IntelliParameter Parameter
        {
            get;
            set;
        }

        public IntelliValues Values
        {
            get;
            set;
        }
    }
}
