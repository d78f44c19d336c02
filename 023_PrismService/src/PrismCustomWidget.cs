using System.Web.UI;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Configuration;
using LumenWorks.Framework.IO.Csv;
using Newtonsoft.Json;
using System.IO.Compression;

namespace Prism.Service
{
}
