/*
 * Associates file extensions with a program identifier through FileAssociationInfo and
 * ProgramAssociationInfo, and reports which extensions are not yet associated.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace Prism.Runtime.Common.FileAssociation
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class AssociationManager
    {
        /// <summary>
        /// Returns the extensions that have no association or that point to another ProgID; an
        /// empty array means all of them already match progId.
        /// </summary>
        public string[] CheckAssociation(string progId, params string[] extensions)
        {
            List<string> ret = new List<string>();

            FileAssociationInfo fileInfo;
            foreach (string extension in extensions)
            {
                fileInfo = new FileAssociationInfo(extension);
                if (!fileInfo.Exists || fileInfo.ProgID != progId)
                {
                    ret.Add(extension);
                }
            }

            return ret.ToArray();
		}

		/// <summary>
		/// Creates missing extension entries and points each at progId, then makes sure the ProgID
		/// exists and adds an "open" verb built with executablePath.
		/// </summary>
		public void Associate(string progId, string executablePath, params string[] extensions)
        {
			FileAssociationInfo fileInfo;
            foreach(string extension in extensions)
            {
                fileInfo = new FileAssociationInfo(extension);
                if(!fileInfo.Exists)
                {
                    fileInfo.Create(progId);
                }
                fileInfo.ProgID = progId;
            }

			ProgramAssociationInfo progLoad = new ProgramAssociationInfo(progId);
			if (!progLoad.Exists)
			{
				progLoad.Create();
					}
			progLoad.AddVerb(new ProgramVerb("open", executablePath));
		}

		/// <summary>
		/// Performs the same extension step as the other overload but leaves the ProgID entry and
		/// its verbs untouched.
		/// </summary>
		public void Associate(string progId, params string[] extensions)
		{
			FileAssociationInfo fileInfo;
			foreach (string extension in extensions)
			{
				fileInfo = new FileAssociationInfo(extension);
				if (!fileInfo.Exists)
				{
					fileInfo.Create(progId);
				}
				fileInfo.ProgID = progId;
			}
		}
    }
}
