using System;
using System.IO;
using Prism.Runtime.Common.Resources.Branding;
using RenneTia.Shared.Configuration;

namespace RenneTia.Physical
{
    /// <summary>
    /// The RenneTia instance shared by the process: its configuration, read on first use from
    /// RenneTiaConfiguration.xml in the server's folder under the common application data folder.
    /// </summary>
    public sealed class SharedInstance
    {
        private static readonly SharedInstance _instance = new SharedInstance();
        private RenneTiaConfiguration _configuration;

        public static SharedInstance Instance
        {
            get { return _instance; }
        }

        public RenneTiaConfiguration Configuration
        {
            get
            {
                if (_configuration == null)
                {
                    _configuration = RenneTiaConfiguration.Load(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        Brand.Folder_company, Brand.Folder_server, Brand.XML_prismserverRenneTiaConfiguration));
                }
                return _configuration;
            }
            set { _configuration = value; }
        }
    }
}
