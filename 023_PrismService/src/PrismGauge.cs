
namespace Prism.Service
{
}
