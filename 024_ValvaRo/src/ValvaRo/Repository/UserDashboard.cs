/*
 * Declares an empty internal class with no members or behavior.
 */
namespace ValvaRo.ValvaRo.Repository
{
	internal class UserDashboard
	{
	}
}
