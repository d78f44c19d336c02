/*
 * Adds a server, port, database name, service id and a direct-connection switch to the user and
 * password settings.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface IDatabaseConnectionProperties : IUserPasswordAuthenticationProperties {
        string Database { get; set; }
        string Server { get; set; }
        int Port { get; set; }
        bool IsUsingDirectConnection { get; set; }
        string ServiceId { get; set; }
    }
}
