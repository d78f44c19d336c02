using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Prism.Licensing
{
    /// <summary>
    /// Entry point to licensing management
    /// this class manages licensing opertion in life cycle
    /// of license
    /// </summary>
    public class LicenseManagement
    {
        /// <summary>
        /// the folder in which the license file is stored
        /// </summary>
        public static readonly string CommonApplicationDataSisene =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                            Resources.brand_company);

        /// <summary>
        /// the license file path
        /// </summary>
        public static readonly string LicenceFile = Path.Combine(CommonApplicationDataSisene,
                                                                    Resources.Licence_file);

        /// <summary>
        /// the encoding of the licence text served to clients (039 GlobalService)
        /// </summary>
        public const string CharSet = "utf-8";

        /// <summary>
        /// the content type of the licence text served to clients (039 GlobalService)
        /// </summary>
        public const string ContentType = "text/plain; charset=utf-8";

        private static readonly object _lock = new object();

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static LicenseManagement Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                            _instance = new LicenseManagement();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Marked volatile so the unlocked null check in Instance never sees a half-built instance;
        /// the double check under _lock makes sure only one instance is created.
        /// </summary>
        private static volatile LicenseManagement _instance = null;

        /// <summary>
        /// Forcefuly resets a license
        /// </summary>
        public static void RefreshLicense()
        {
            // The check runs outside the lock, so a reset racing with the first call to Instance
            // can be skipped; after _instance is cleared, the next Instance call builds a new one
            // and reloads the file.
            if (_instance != null)
            {
                lock (_lock)
                {
                    DynamicLicensing.RefreshLicense();
                    _instance = null;
                }
            }
        }

        /// <summary>
        /// Any failure while reading or decrypting the file is swallowed, so a missing or bad file
        /// leaves the manager with no licence rather than breaking Instance.
        /// </summary>
        private LicenseManagement()
        {
            try
            {
                if (!File.Exists(LicenceFile))
                    return;
                using (StreamReader reader = new StreamReader(LicenceFile))
                {
                    // The file text is turned back into UTF-8 bytes so it can go through the same
                    // stream path as SetEncrepted(Stream).
                    using (var stream = getStreamFromString(reader.ReadToEnd()))
                    {
                        this.SetEncrepted(stream);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static Stream getStreamFromString(string data)
        {
            byte[] byteArray = Encoding.UTF8.GetBytes(data);
            MemoryStream stream = new MemoryStream(byteArray);
            return stream;
        }

        /// <summary>
        /// returns true if a license was set
        /// and subscription checks
        /// </summary>
        public bool HasLicense
        {
            get
            {
                try
                {
                    // All three checks must pass: the file must still be on disk, a licence must
                    // be loaded in memory, and it must carry a non-blank email. Any exception
                    // counts as no licence.
                    if (!File.Exists(LicenceFile))
                        return false;

                    if (!DynamicLicensing.Instance.HasLicense)
                        return false;

                    if (string.IsNullOrWhiteSpace(DynamicLicensing.Instance.Email))
                        return false;

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// see DynamicLicensing.IslicenseTimeStampValid
        /// </summary>
        public bool IslicenseTimeStampValid { get { return DynamicLicensing.Instance.IslicenseTimeStampValid; } }

        /// <summary>
        /// gets the decripted license string from embedded key
        /// </summary>
        public string DecriptedLicense
        {
            get
            {
                // Returns an empty string, never null, when there is no licence, so callers need
                // no null check.
                return HasLicense ? DynamicLicensing.Instance.DecryptedLicense : string.Empty;
            }
        }

        /// <summary>
        /// gets the encrpted license string from embedded key
        /// </summary>
        public string EncreiptedLicense { get { return HasLicense ? DynamicLicensing.Instance.EncryptedLicenese: string.Empty; } }

        public string Email { get { return DynamicLicensing.Instance.Email; } }

        public string FirstName { get { return DynamicLicensing.Instance.FirstName; } }

        public string LastName { get { return DynamicLicensing.Instance.LastName; } }

        public bool IsTrial { get { return DynamicLicensing.Instance.IsTrial; } }

        public bool IsWebAnonymous { get { return DynamicLicensing.Instance.IsWebAnonymous; } }

        public int WebUsersCount { get { return DynamicLicensing.Instance.WebUsersCount; } }

        public string Password { get { return DynamicLicensing.Instance.Password; } }

        public DateTime? IssueDate { get { return DynamicLicensing.Instance.Issued; } }

        public DateTime? ExpirationDate { get { return DynamicLicensing.Instance.ExpirationDate; } }

        /// <summary>
        /// Stays null when no expiration date is set, through the null-conditional operator.
        /// </summary>
        public DateTime? ExpirationDateLocal { get { return this.ExpirationDate?.ToLocalTime(); } }

        public bool IsExpired { get { return DynamicLicensing.Instance.IsExpired; } }

        /// <summary>
        /// gets a MachineID used in license creation
        /// </summary>
        public string MachineID { get { return DynamicLicensing.Instance.MachineId; } }

        /// <summary>
        /// Sets the internal decripted license data
        /// </summary>
        /// <param name="license"></param>
        public void SetDecripted(Stream license)
        { 
            // The reader is disposed here, and that closes the caller's stream too, so it can't be
            // read again afterwards. Empty text is ignored and leaves the current licence as it
            // is.
            lock (_lock)
            {
                using (StreamReader reader = new StreamReader(license))
                {
                    string decriptedLoc = reader.ReadToEnd();
                    if (!string.IsNullOrEmpty(decriptedLoc))
                        DynamicLicensing.Instance.SetDecrypted(decriptedLoc);
                }
            }
        }

        /// <summary>
        /// Tries to set decripted license in a stream
        /// </summary>
        /// <param name="license"></param>
        public bool TrySetDecripted(Stream license, bool isThrowing)
        {
            lock (_lock)
            {
                using (StreamReader reader = new StreamReader(license))
                {
                    string decriptedLoc = reader.ReadToEnd();
                    // Whitespace-only text counts as empty here, which is stricter than
                    // SetDecripted. isThrowing chooses between an exception and a false result.
                    if (string.IsNullOrWhiteSpace(decriptedLoc))
                    {
                        if(isThrowing)
                            throw new Exceptions.EmptyException();
                        return false;
                    }
                    return DynamicLicensing.Instance.TrySetDecrypted(decriptedLoc, isThrowing);
                }
            }
        }

        /// <summary>
        /// Tries to set decripted license
        /// </summary>
        /// <param name="license"></param>
        public bool TrySetDecripted(string license, bool isThrowing)
        {
            using (var stream = getStreamFromString(license))
            {
                return this.TrySetDecripted(stream, isThrowing);
            }
        }

        /// <summary>
        /// Sets the internal decripted license data
        /// </summary>
        /// <param name="license"></param>
        public void SetDecripted(string license)
        {
            using (var stream = getStreamFromString(license))
            {
                this.SetDecripted(stream);
            }
        }

        /// <summary>
        /// Sets the internal encrpted license data
        /// </summary>
        /// <param name="license"></param>
        public void SetEncrepted(Stream license)
        {
            // Runs under the same lock as the other setters, so the constructor's load and
            // callers' writes don't interleave. The reader disposes the passed stream.
            lock (_lock)
            {
                using (StreamReader reader = new StreamReader(license))
                {
                    string encryptLoc = reader.ReadToEnd();
                    if (!string.IsNullOrEmpty(encryptLoc))
                        DynamicLicensing.Instance.SetEncrypted(encryptLoc);
                }
            }
        }

        /// <summary>
        /// Sets the internal encrpted license data
        /// </summary>
        /// <param name="license"></param>
        public void SetEncrepted(string license)
        {
            using (var stream = getStreamFromString(license))
            {
                this.SetEncrepted(stream);
            }
        }

        /// <summary>
        /// Resets hard disk license
        /// and forcefuly resets a license
        /// </summary>
        public void ResetLicense()
        {
            lock (_lock)
            {
                // The in-memory licence is reset only when a file was actually deleted; if there
                // is no file, memory is left as it is.
                if (File.Exists(LicenceFile))
                {
                    File.Delete(LicenceFile);
                    DynamicLicensing.Reset();
                }
            }
        }

        /// <summary>
        /// saves in memory encripted license data
        /// to machine Predifined location
        /// </summary>
        public void Save()
        {
            // Writes the text that is already encrypted in memory as is. The second overload
            // encrypts first, so the two must not be mixed up.
            string licenseStr = DynamicLicensing.Instance.EncryptedLicenese;
            if (string.IsNullOrWhiteSpace(licenseStr))
                throw new Exceptions.DecryptionException("No license is avaliable in memory");

            if (!Directory.Exists(CommonApplicationDataSisene))
                Directory.CreateDirectory(CommonApplicationDataSisene);

            // The false argument overwrites any existing file rather than appending to it.
            using (StreamWriter writer = new StreamWriter(LicenceFile, false))
            {
                writer.Write(licenseStr);
            }
        }

        /// <summary>
        /// saves Encripted(!) license data
        /// to Machine Predefined location (Streaming)
        /// </summary>
        public void Save(string licenseStr)
        {
            if (string.IsNullOrWhiteSpace(licenseStr))
                throw new Exceptions.DecryptionException("license data can not be empty");

            if (!Directory.Exists(CommonApplicationDataSisene))
                Directory.CreateDirectory(CommonApplicationDataSisene);

            using (StreamWriter writer = new StreamWriter(LicenceFile, false))
            {
                // Encrypts the text with this machine's MachineID before writing, so the file is
                // tied to this machine.
                writer.Write(DynamicLicensing.EncryptLicenseStr(licenseStr, this.MachineID));
            }
        }

        /// <summary>
        /// Saves Encripted(!) license data
        /// to Machine Predefined location (Streaming)
        /// </summary>
        public void Save(Stream licenseStream)
        {
            using (StreamReader reader = new StreamReader(licenseStream))
            {
                // The reader disposes the caller's stream once the text has been read.
                this.Save(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Checks and sets the user license timestamp
        /// </summary>
        public void CheckAndSetLastTimeStamp()
        {
            DynamicLicensing.Instance.CheckAndSetLastTimeStamp();
        }
    }
}
