using AdHocReporting.Interfaces;
using AdHocReporting.Core;
using System.Web.UI;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Configuration;
using AdHocReporting.Types;
using LumenWorks.Framework.IO.Csv;
using Newtonsoft.Json;
using System.IO.Compression;
using Prism.AdHocGeneratorServices.Reports;
using Prism.AdHocGeneratorServices.AdditionalServerFunctions;
using Pelrebex.Shared.Server;
using Pelrebex.Shared;
using Prism.Generator.Services;
using Pelrebex.Shared.Remote;

namespace Prism.Service
{
}
