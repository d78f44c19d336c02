using System.ServiceModel;
using System.Drawing.Imaging;

namespace Prism.Service
{
}
