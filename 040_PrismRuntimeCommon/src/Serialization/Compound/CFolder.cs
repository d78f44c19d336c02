using System;
using System.Collections;
using System.Linq;
using System.Globalization;
using Prism.Runtime.Base.Exceptions;
using Edanmo.OleStorage;

namespace Prism.Runtime.Common.Serialization.Compound
{
	using DateTime = System.DateTime;
    /// <summary>
    /// représente l'équivalent d'un répertoire dans l'univers des compound storage.
    /// la classe CFolder donne accès aux fichiers et sous-dossiers d'un répertoire
    /// du compound storage ainsi qu'à d'autres infos comme la dernière date de
    /// modification du répertoire.
    /// </summary>
    /// 
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CFolder : CBase
    {
        /// <summary>
        /// Longest name accepted by CreateFolder and CreateFile.
        /// </summary>
        private const int MaxNumOfCharacters = 31;
        #region variable membres
        /// <summary>
        /// stocke l'objet Storage représentant le répertoire.
        /// </summary>
        protected Edanmo.OleStorage.Storage _folderStorage;

        /// <summary>
        /// stocke les informations des fichiers qui sont contenus dans le répertoire
        /// </summary>
        protected CElementCollection<CFile> _CFiles;

        /// <summary>
        /// stocke les informations des dossiers qui sont contenus dans le répertoire
        /// </summary>
        protected CElementCollection<CFolder> _CFolders;

        #endregion

        #region Constructeur & méthodes

        protected CFolder()
            : base(null, null)
        {
        }

        /// <summary>
        /// Constructeur interne: seul le dossier parent peut instancier des objets CFolder
        /// </summary>
        /// <param name="storage"></param>
        /// <param name="parent"></param>
        /// <param name="root"></param>
        internal CFolder(Edanmo.OleStorage.Storage storage, CFolder parent, CompoundStorage root)
            : base(parent, root)
        {
            // A new folder is active until DeleteCFolder or DeleteAllElements turns it off; after
            // that its storage and name read as null.
            _folderStorage = storage;

            // par défaut on considère qu'il est actif jusqu'à ce que on le 
            // désactive explicitement.
            IsActive = true;
        }

        /// <summary>
        /// crée et remplit la collection des dossiers lors du premier accès.
        /// </summary>
        private void VerifyFoldersExistance()
        {
            // Built once; later changes must go through CreateFolder or Delete so the cache stays
            // in step with the storage.
            if (_CFolders == null)
            {
                _CFolders = new CElementCollection<CFolder>();
                foreach (StatStg elem in folderStorage.Elements)
                {
                    if (elem.Type == StatStg.ElementType.Storage)
                    {
                        // je renomme tous les dossiers "hidden" en _hidden c'est
                        // donc le seul point commun entre tous
                        if (!elem.Name.ToString().StartsWith("_HIDDEN_"))
                        {
                            Edanmo.OleStorage.Storage content = folderStorage.OpenStorage(elem.Name);
                            CFolder cFolder = new CFolder(content, this, CStorage);
                            CFolders.Add(content.Stat.Name, cFolder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// crée et remplit la collection des fichiers lors du premier accès.
        /// </summary>
        private void VerifyFilesExistance()
        {
            if (_CFiles == null)
            {
                _CFiles = new CElementCollection<CFile>();
                foreach (StatStg elem in folderStorage.Elements)
                {
                    if (elem.Type == StatStg.ElementType.Storage)
                    {
                        // A hidden storage stands for one file; its inner stream is named after
                        // the storage without the prefix.
                        bool IsHidden = elem.Name.ToString().StartsWith("_HIDDEN_");

                        // je dois traiter que les storages "cachés" avec hidden dedans
                        if (IsHidden)
                        {
                            Edanmo.OleStorage.Storage content = folderStorage.OpenStorage(elem.Name);
                            // This object is built and then dropped; the file keeps only the
                            // opened storage.
                            new CFolder(content, null, null);

                            // Example: a storage named "_HIDDEN_doc" is looked up for its inner
                            // stream "doc", and that name is the key in CFiles.
                            StatStg fileElement = content.Elements[elem.Name.Substring("_HIDDEN_".Length)];
                            CFilePlus cFile = new CFilePlus(fileElement, this, CStorage, content);
                            CFiles.Add(fileElement.Name, cFile);
                        }
                    }
                    else if (elem.Type == StatStg.ElementType.Stream)
                    {
                        CFile cFile = new CFile(elem, this, CStorage);
                        CFiles.Add(elem.Name, cFile);
                    }
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// indique si le dossier est actif.
        /// </summary>
        public bool IsActive { get; protected set; }

        /// <summary>
        /// donne l'accès à l'object Storage représentant le dossier.
        /// </summary>
        public Edanmo.OleStorage.Storage folderStorage
        {
            get
            {
                if (IsActive == false)
                    return null;
                return _folderStorage;
            }
        }

        /// <summary>
        /// récupère le nom du dossier crée au sein du compound. Dans
        /// le cas du dossier racine, le nom sera celui de la librairie crée.
        /// </summary>
        public string Name
        {
            get
            {
                if (IsActive == false)
                    return null;
                return _folderStorage.Stat.Name;
            }
        }

        /// <summary>
        /// donne la dernière date de modification du répertoire.
        /// </summary>
        public DateTime LastModified
        {
            get
            {
                if (IsActive == false)
                    return CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date; // au pire on renvoi le plus petit
                return _folderStorage.Stat.LastModifiedTime;
            }
        }

        /// <summary>
        /// donne l'accès aux fichiers contenus dans le répertoire.
        /// </summary>
        public CElementCollection<CFile> CFiles
        {
            get
            {
                // When the root is closed, a fresh empty collection is returned each time, so
                // additions to it are lost.
                if (CStorage.IsActive == false)
                    // Plutôt que de forcer le genre à accepter un null, on préfère renvoyer
                    // une structure vide.
                    return new CElementCollection<CFile>();

                VerifyFilesExistance();
                return _CFiles;
            }
        }

        /// <summary>
        /// donne l'accès aux autres dossiers contenus dans le répertoire.
        /// </summary>
        public CElementCollection<CFolder> CFolders
        {
            get
            {
                if (CStorage.IsActive == false)
                    // Plutôt que de forcer le genre à accepter un null, on préfère renvoyer
                    // une structure vide.
                    return new CElementCollection<CFolder>();

                VerifyFoldersExistance();
                return _CFolders;
            }
        }

        #endregion


        /// <summary>
        /// Permet de créer un sous-dossier dans le répertoire courant.
        /// </summary>
        public CFolder CreateFolder(string name)
        {
            if (IsActive == false)
                return null;

            VerifyFoldersExistance();
            // The duplicate check covers file names only, so a folder sharing a name with an
            // existing folder is caught only when the storage create fails.
            CheckNameForErrors(name, CFolder.MaxNumOfCharacters);

            CFolder newFolder = new CFolder(folderStorage.CreateStorage(name), this, CStorage);
            CFolders.Add(name, newFolder);
            return newFolder;
        }

        /// <summary>
        /// Permet de créer un fichier dans le répertoire.
        /// </summary>
        /// <param name="name">nom du nouveau fichier</param>
        /// <returns>description de ce fichier</returns>
        public CFile CreateFile(string name)
        {
            if (IsActive == false)
                return null;

            VerifyFilesExistance();
            CheckNameForErrors(name, CFolder.MaxNumOfCharacters);

            Edanmo.OleStorage.Stream s = folderStorage.CreateStream(name);
            CFile newFile = new CFile(s.Stat, this, CStorage);
            // The stream is closed once its stat has been captured; the CFile reopens it on
            // demand.
            s.Close();
            CFiles.Add(name, newFile);
            return newFile;
        }

        /// <summary>
        /// Permet de créer un CFile qui contiendra lui même un storage où l'on
        /// pourra stocker metadata/custom properties. CFile hidden est utile
        /// lorsque l'on veut stocker un fichier mais aussi des informations additionnelles
        /// mais sans pour autant rajouter des éléments dans le directory.
        /// </summary>
        /// <param name="name">nom du fichier hidden à créer</param>
        /// <returns>le CFile crée</returns>
        public CFilePlus CreateFilePlus(string name)
        {
            // Unlike the other methods, this reads the element list before checking IsActive.
            VerifyFilesExistance();

            if (IsActive == false)
                return null;

            // Limit is 24 because the 8-character "_HIDDEN_" prefix brings the storage name up to
            // the same 31 limit.
            CheckNameForErrors(name, 24);

            // création du storage qui ferra office de programmable metadata
            Edanmo.OleStorage.Storage hiddenStorage = _folderStorage.CreateStorage("_HIDDEN_" + name);
            // création du stream qui recueillera les données du véritable fichier
            Edanmo.OleStorage.Stream s = hiddenStorage.CreateStream(name);
            // creation de l'objet CFile renvoyé à l'utilisateur
            CFilePlus newFile = new CFilePlus(s.Stat, this, CStorage, hiddenStorage);
            //fermeture du stream.
            s.Close();
            // on sauvegarde le CFilePlus crée dans la liste des CFile.
            CFiles.Add(name, newFile);

            return newFile;
        }

        /// <summary>
        /// méthode qui simplifie l'accès à un élément fichier. Cette méthode
        /// vérifie si un fichier du nom spécifié existe, si oui le retourne,
        /// sinon, renvoi le fichier qui vient d'être créé par CreateFile.
        /// </summary>
        /// <param name="name">name du fichier à rechercher</param>
        /// <returns>il peut s'agir:
        ///          -  du fichier que name désigne
        ///          -  du fichier que vient d'être crée par CreateFile
        ///          -  null si une erreur est survenue
        /// </returns>
        public CFile GetFile(string name, bool create)
        {
            VerifyFilesExistance();
            // Two-argument form throws when the file is missing and create is false.
            return GetFile(name, create, true);
        }

        /// <summary>
        /// méthode qui simplifie l'accès à un élément fichier. Cette méthode
        /// vérifie si un fichier du nom spécifié existe, si oui le retourne,
        /// sinon, renvoi le fichier qui vient d'être créé par CreateFile.
        /// </summary>
        /// <param name="name">name du fichier à rechercher</param>
        /// <returns>il peut s'agir:
        ///          -  du fichier que name désigne
        ///          -  du fichier que vient d'être crée par CreateFile
        ///          -  null si une erreur est survenue
        /// </returns>
        public CFile GetFile(string name, bool create, bool throwFileNotFound)
        {
            VerifyFilesExistance();

            if (IsActive == false)
                return null;

            // Returns a CFilePlus too when one exists under this name.
            if (_CFiles.Contains(name))
                return _CFiles[name];
            else if (create)
                return CreateFile(name);
            else if (throwFileNotFound)
            {
                throw CFileNotFoundException.Generate(this.Name, name);
            }
            return null;
        }

        /// <summary>
        /// méthode qui simplifie l'accès à un élément fichier. Cette méthode
        /// vérifie si un fichier du nom spécifié existe, si oui le retourne,
        /// sinon, renvoi le fichier qui vient d'être créé par CreateFilePlus.
        /// </summary>
        /// <param name="name">name du fichier à rechercher</param>
        /// <returns>il peut s'agir:
        ///          -  du fichier que name désigne
        ///          -  du fichier que vient d'être crée par CreateFilePlus
        ///          -  null si une erreur est survenue
        /// </returns>
        public CFile GetFilePlus(string name, bool create)
        {
            if (IsActive == false)
                return null;

            VerifyFilesExistance();
            if (_CFiles.Contains(name))
                return _CFiles[name];
            else if (create)
                return CreateFilePlus(name);
            else
            {
                // No null return here: a missing file with create false always throws.
                throw CFileNotFoundException.Generate(this.Name, name);
            }

        }



        /// <summary>
        /// méthode qui simplifie l'accès à un répertoire dans le compound, en
        /// vérifiant que ce dernier exite avant de le renvoyer. Si le répertoire
        /// n'existe pas, une exception est levée.
        /// </summary>
        /// <param name="name">le nom du répertoire dont on cherche l'accès</param>
        /// <returns>le répertoire qui vient d'être désigné par le paramètre name</returns>
        public CFolder GetFolder(string name, bool create)
        {
            if (IsActive == false)
                return null;

            VerifyFoldersExistance();
            if (_CFolders.Contains(name))
                return _CFolders[name];
            else if (create)
                return CreateFolder(name);
            else
            {
                throw CFolderNotFoundException.Generate(this.Name, name);
            }
        }

        /// <summary>
        /// méthode qui supprime tous les éléments contenus dans le dossier.
        /// </summary>
        public void DeleteAllElements()
        {
            if (IsActive == false)
                return;
            
            VerifyFoldersExistance();
            VerifyFilesExistance();

            //attention, il faut que je recommence depuis le début parce que
            //item.MoveNext() n'est pas possible une fois que l'item est supprimé.. 
            IEnumerator iter = CFiles.GetEnumerator();
            // Each removal changes the list, so the enumerator is taken again and restarted from
            // the first item.
            iter.Reset();
            CElementCollection<CFile>.isEqualT isEqual = new CElementCollection<CFile>.isEqualT(CFile.isEqualFile);

            CFile newItem;
            while (iter.MoveNext())
            {
                newItem = (CFile)iter.Current;
                CFiles.RemoveItem(newItem.Name, isEqual);
                iter = CFiles.GetEnumerator();
            }

            iter = CFolders.GetEnumerator();
            iter.Reset();
            CElementCollection<CFolder>.isEqualT isEqual2 = new CElementCollection<CFolder>.isEqualT(isEqualFolder);
            while (iter.MoveNext())
            {
                CFolder cFolder = (CFolder)iter.Current;
                string folderName = cFolder.Name;
                // Deactivate each subfolder so any reference still held to it sees null storage
                // and name.
                cFolder.IsActive = false;
                CFolders.RemoveItem(folderName, isEqual2);
                iter = CFolders.GetEnumerator();
            }

            // Storage contents are wiped in one call after both in-memory collections are empty.
            folderStorage.DeleteElements();
        }

        /// <summary>
        /// méthode qui supprime le cfolder dont le nom est passé en argument
        /// </summary>
        /// <param name="name">nom du cfolder à supprimer</param>
        public void DeleteCFolder(string name)
        {
            if (IsActive == false)
                return;

            VerifyFoldersExistance();

            CFolder cFolder;
            if (!_CFolders.TryGetValue(name, out cFolder))
                return;

            // The folder is deactivated before removal so references held elsewhere stop reaching
            // its storage.
            cFolder.IsActive = false;

            CElementCollection<CFolder>.isEqualT isEqual = new CElementCollection<CFolder>.isEqualT(isEqualFolder);
            _CFolders.RemoveItem(name, isEqual);
            _folderStorage.DestroyElement(name);
        }

        /// <summary>
        /// méthode qui supprime le cfile dont le nom est passé en argument
        /// </summary>
        /// <param name="name">nom du cfile à supprimer</param>
        public void TryDeleteCFile(string name)
        {
            if (IsActive == false)
                return;

            VerifyFilesExistance();

            // Return quietly for an unknown name; DeleteCFile would throw from RemoveItem.
            if (!_CFiles.Contains(name))
                return;

            DeleteCFile(name);
        }

        /// <summary>
        /// méthode qui supprime le cfile dont le nom est passé en argument
        /// </summary>
        /// <param name="name">nom du cfile à supprimer</param>
        public void DeleteCFile(string name)
        {
            if (IsActive == false)
                return;

            VerifyFilesExistance();

            CElementCollection<CFile>.isEqualT isEqual = new CElementCollection<CFile>.isEqualT(CFile.isEqualFile);
            _CFiles.RemoveItem(name, isEqual);
            // Deletes the plain stream; a CFilePlus must go through DeleteCFilePlus, whose element
            // carries the _HIDDEN_ prefix.
            _folderStorage.DestroyElement(name);
        }

        /// <summary>
        /// méthode qui supprime le cfile dont le nom est passé en argument
        /// </summary>
        /// <param name="name">nom du cfile à supprimer</param>
        public void DeleteCFilePlus(string name)
        {
            if (IsActive == false)
                return;

            VerifyFilesExistance();
            VerifyFoldersExistance();

            CElementCollection<CFile>.isEqualT isEqual = new CElementCollection<CFile>.isEqualT(CFile.isEqualFile);
            _CFiles.RemoveItem(name, isEqual);
            // The whole hidden storage goes, data stream and metadata together.
            _folderStorage.DestroyElement("_HIDDEN_" + name);
        }


        public static bool isEqualFolder(CFolder cf1, CFolder cf2)
        {
            if (cf1.Name == cf2.Name && cf1.Folder == cf2.Folder)
                return true;
            else
                return false;
        }

        /// <summary>
        /// vérifie qu'il n'y ai pas déjà un fichier qui porte le même
        /// nom, et aussi que le nom du futur élément n'est pas null ou
        /// ne dépasse pas la longueur maximale.
        /// </summary>
        /// <param name="name">nom à checker</param>
        /// <param name="length">longueur maximale du nom</param>
        private void CheckNameForErrors(string name, int length)
        {
            if (IsActive == false)
                return;

            VerifyFilesExistance();
            VerifyFoldersExistance();

            if (name == null)
            {
                // Empty names are not rejected here.
                Exception e = new Exception("Name can't be null.");
                throw e;
            }
            // Only file names are compared; folder names are not checked.
            if (CFiles.HasRecord(name))
            {
                Exception e = new Exception("A record with this name already exists.");
                throw e;
            }
            if (name.Length > length)
            {
                Exception e = new Exception("Name can't exceed " + length + " characters.");
                throw e;
            }
        }
    }
}
