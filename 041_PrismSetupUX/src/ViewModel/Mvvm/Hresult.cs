/*
 * Tests an HRESULT-style status: any value of zero or above counts as success.
 */
namespace Prism.Setup.UX.ViewModel.Mvvm
{
    class Hresult
    {
        public static bool Succeeded(int status)
        {
            return status >= 0;
        }
    }
}
