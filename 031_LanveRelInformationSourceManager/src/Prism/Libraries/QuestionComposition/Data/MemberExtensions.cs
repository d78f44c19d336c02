/*
 * Adds an extension that tells whether a member's name equals either of two fixed strings.
 */
namespace Prism.Libraries.QuestionComposition.Data
{
	public static class MemberExtensions
    {
		public static bool IsEmpty(this IMember m)
		{
			// A null member gives false instead of throwing, and the name match is exact and
			// case-sensitive.
			return m != null && (m.Name == "A56A9FC261A143a48F6019F602ABF409" || m.Name == "B05AF705BB8D449bB44528D7B791A699");
		}
	}
}
