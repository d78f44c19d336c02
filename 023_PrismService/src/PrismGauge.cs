using AdHocReporting.Interfaces;
using AdHocReporting.Core;
using AdHocReporting.Types;
using Prism.AdHocGeneratorServices.AdditionalServerFunctions;
using Prism.AdHocServices.Interfaces;
using Pelrebex.Shared.Server;

namespace Prism.Service
{
}
