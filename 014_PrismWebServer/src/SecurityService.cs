using Prism.Web.AppServices.Http.Security;
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using Maestro.Core;

namespace Prism.Web.Server
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
      ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class SecurityService : ServiceBase, ISecurityService
    {
        #region ISecurityService Members

        /// <summary>
        /// Decrypts the symmetric hash and parses it for it's original strings
        /// </summary>
        /// <param name="hash"></param>
        /// <returns></returns>
        public Stream DecryptSymmetric(string hash)
        {
            // Fixes the plus signs
            hash = hash.Replace(' ', '+');

            // Decrypt the data
            string data = Symmetric.DecryptData(hash);

            // Create a container for the strings
            string[] strings;

            // Check if there is an extra string
            if (!data.IsNullOrEmpty() && data.Contains('|'))
            {
                // Split the data into it's respective parts
                strings = data.Split('|');

                // Get the original string
                var result = new { result = strings[1] };

                return StreamOut(result);
            }
            else
            {
                // Set the original string to empty
                var result = new { result = string.Empty };

                // Return empty
                return StreamOut(result);
            }
        }

        
        #endregion
    }
}
