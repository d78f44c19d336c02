/*
 * Adds a user name and password to the base connection settings.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IUserPasswordAuthenticationProperties : IConnectionProperties {
        string UserName { get; set; }
        string Password { get; set; }
    }
}
