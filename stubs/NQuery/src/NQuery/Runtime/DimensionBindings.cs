// Stand-in for NQuery.Runtime (product fork): the dimension kinds by member data type (time, numeric,
// text) that 004's expression editor tells apart.
using System;

namespace NQuery.Runtime
{
    public class TimeDimensionBinding : DimensionBinding
    {
        public TimeDimensionBinding(string name, string id) : base(name, id, typeof(DateTime)) { }
    }

    public class NumericDimensionBinding : DimensionBinding
    {
        public NumericDimensionBinding(string name, string id, Type dataType) : base(name, id, dataType ?? typeof(double)) { }
    }

    public class TextDimensionBinding : DimensionBinding
    {
        public TextDimensionBinding(string name, string id) : base(name, id, typeof(string)) { }
    }
}
