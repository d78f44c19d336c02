/*
 * Parameter type accepting static numbers whose value is zero or greater.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Management.Types
{
    public class NonNegativeNumberType : ParTypeBase
    {
        public NonNegativeNumberType(string name)
        {
            this.name = name;
        }

        public override bool DoesMatch(object o)
        {
            if (!(o is StaticNumber))
            {
                return false;
            }

            // Uses StaticNumber's explicit conversion to double. 0 passes and -0.5 fails; NaN also
            // fails because every comparison with NaN is false.
            double number = (double)(StaticNumber) o;

            return number >= 0;
        }
	}
}
