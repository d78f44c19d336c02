using System;
using System.Collections.Generic;
using Edanmo.OleStorage;
using System.IO;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Serialization.Compound
{
    /// <summary>
    /// Classe principale dans l'encodage CSI. Elle herite des caractéristiques
    /// d'un dossier sauf qu'elle ne peut pas exister sans ses enfants.
    /// </summary> 
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CompoundStorage : CFolder, IDisposable
    {
        #region Constants

        /// <summary>
        /// Le taux d'espace au-delas duquel un compound storage doit être 
        /// optimisé de part d'espace non employé au risque de perdre toute
        /// possibilité d'évoluer à l'avenir (en rajoutant des composants d'une
        /// taille supérieure à celle présentement écrite dans le fichier).
        /// </summary>
        const int WastedSpacePercentage = 50;

        /// <summary>
        /// le minimum de taille que doit dépasser un fichier pour pouvoir
        /// vérifier les conditions d'optimisation.
        /// </summary>
        const long MinimumFileSizeToOptimize = 1500000; // 1.5Mo

        #endregion

        #region Private Data Members

        /// <summary>
        /// utilise dans les méthodes save/openstorage/save as pour pouvoir garder
        /// trace du fichier en cours de modification.
        /// </summary>
        string _FileName;

        /// <summary>
        /// stocke les ressources du compound storage.
        /// </summary>
        private CResources _resources;

        #endregion

        #region Constructor
        /// <summary>
        /// Nothing is opened here; the object stays inactive until Activate.
        /// </summary>
        public CompoundStorage(string filename)
        {
            _FileName = filename;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// donne l'accès aux ressources du compound storage.
        /// </summary>
        public CResources Resources
        {
            get
            {
                if (IsActive == false)
                    return null;
                return _resources;
            }
        }

        /// <summary>
        /// donne accès au nom du fichier.
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// méthode static qui renvoi true si le filepath représente une csi valide
        /// </summary>
        /// <param name="filepath"> le filepath en question</param>
        /// <returns>true si congruant false sinon</returns>
        public static bool IsCompound(string filepath)
        {
            return Edanmo.OleStorage.Storage.IsCompoundStorageFile(filepath);
        }

        public void Activate(bool isReadonly)
        {
            // Opened read-write with exclusive locking whatever isReadonly says.
            Edanmo.OleStorage.Storage.Modes mode = Edanmo.OleStorage.Storage.Modes.ReadWrite | Edanmo.OleStorage.Storage.Modes.ExclusiveLocking;

            _folderStorage = new Edanmo.OleStorage.Storage(_FileName, mode);
            CStorage = this;
            IsActive = true;

            // Resources folder is created on first activation, so every activated storage has one.
            _resources = new CResources(GetFolder("Resources", true));
        }

        public virtual void CloseForceOptimize()
        {
            if (!IsActive)
                return;

            StatStg Stat = folderStorage.Stat;
            // The file path comes from the storage stat name, so it must be a full path for the
            // delete and rename to hit the right file.
            FileInfo fi = new FileInfo(Stat.Name);
            FileInfo fiTmp = new FileInfo(folderStorage.Stat.Name + ".tmp");
            FileAttributes fa = fi.Attributes;

            string sFullName = fiTmp.FullName;
            CompoundStorage storageTmp = null;
            try
            {
                // soit faut delete ce fichier...
                if (fiTmp.Exists)
                {
                    try
                    {
                        // car sinon impossible de delete le fichier !!!
                        fiTmp.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                        fiTmp.Delete();
                    }
                    catch (Exception e)
                    {
                        ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "CS.CloseForceOptimize.DeletingExistingTemporaryFile"));
                    }
                }

                // faut OpenStorage ce fichier ds l'ordre de passer le truc en param
                // Elle doit être hidden pour ne pas être détectée par le moteur CSI !!
                storageTmp = new CompoundStorage(fiTmp.FullName);
                storageTmp.Activate(false);

                // The temporary storage is created, flushed and closed so a file exists on disk
                // before its attributes can be changed.
                storageTmp._folderStorage.Flush(Storage.CommitFlags.ENone);
                storageTmp._folderStorage.Close();
                // fiTmp was read before the file existed; its attributes are read again from disk.
                fiTmp.Refresh();

                //remove the read-only attribute
                fiTmp.Attributes &= ~System.IO.FileAttributes.ReadOnly;
                //set the file as hidden
                fiTmp.Attributes |= System.IO.FileAttributes.Hidden;

                //reopen the compound storage
                storageTmp.Activate(false);

                // faut flush et CopyTo storage to ce tmp storage
                folderStorage.Flush(Storage.CommitFlags.ENone);
                // Copying into a fresh storage leaves behind the unused space of the original,
                // which compacts the file.
                folderStorage.CopyTo(storageTmp.folderStorage);
                folderStorage.Close();

                storageTmp._folderStorage.Flush(Storage.CommitFlags.ENone);
                storageTmp._folderStorage.Close();
                storageTmp._folderStorage = null;
                storageTmp = null;

                try
                {
                    // ... sinon faudrait delete ce fichier...
                    fi.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                    fi.Delete();
                }
                catch (Exception e)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "CS.CloseForceOptimize.DeletePreviousFile"));
                }

                //on renomme le fichier
                fiTmp.MoveTo(fi.FullName);
                // Restores the attributes the original file had before compaction.
                fiTmp.Attributes = fa;
            }
            finally
            {
                if (storageTmp != null && storageTmp._folderStorage != null)
                    storageTmp._folderStorage.Close();

                // châcun porte la responsabilité de fermer le fichier temporaire
                // correctement. C'est comme ça ! (pas trouvé d'autres solution...)
                if (System.IO.File.Exists(sFullName))
                    System.IO.File.Delete(sFullName);
                // Marked inactive even when compaction threw part way.
                IsActive = false;
            }
        }

        public virtual void CloseForceNoOptimize()
        {
            if (IsActive == false)
                return;

            folderStorage.Close();
            IsActive = false;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Dispose closes without compaction; call CloseForceOptimize explicitly to compact.
            CloseForceNoOptimize();
        }

        #endregion

    }
}
