using AdHocReporting.Types;
using AdHocReporting.Core;
using AdHocReporting.Interfaces;
using Prism.AdHocServices.Interfaces;
using System.ServiceModel;
using System.Drawing.Imaging;
using Prism.AdHocGeneratorServices.AdditionalServerFunctions;

namespace Prism.Service
{
}
