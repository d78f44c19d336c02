using Prism.Service.Management;

namespace Maestro.Server.Services.Publishing
{
}
