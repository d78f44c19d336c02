/*
 * Holds one process-wide license record, parsed from XML into a dynamic object, and exposes its
 * fields as typed properties. A license enters through SetEncrypted (decrypted with MachineId as
 * the key), SetDecrypted or TrySetDecrypted. The checked paths require the Licence, LicenseType,
 * Customer and Machine keys and a Machine value equal to MachineId before storing anything.
 * MachineId is computed once per instance, either from MachineID.Value or, when a user-scope
 * environment variable is set, from an encrypted file that CreateFakeMachineID writes and
 * DeleteFakeMachineID removes. Reset and RefreshLicense drop the singleton, so the next Instance
 * access builds a fresh object with no license and no cached machine id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Globalization;

using Prism.Licensing.Exceptions;
using Prism.Licensing.Tool;
using Prism.Runtime.Base;
using Encripter = Prism.Runtime.Base.Oxygen.Encripter;
using MachineID = Prism.Runtime.Base.Tools.MachineID;

namespace Prism.Licensing
{
    /// <summary>
    /// Singleton with a private constructor; every caller reaches the same object through Instance
    /// until Reset or RefreshLicense discards it.
    /// </summary>
    public class DynamicLicensing
    {
        /// <summary>
        /// Name of the user-scope environment variable. Only its presence is tested to choose the
        /// machine id source, and its value is used as the path of the file holding the encrypted
        /// substitute id.
        /// </summary>
        private const string MACHINE_ID_ENV = "PrismMacineID";

        /// <summary>
        /// Volatile so the unlocked first read in Instance sees a fully constructed object; Reset
        /// and RefreshLicense set it back to null.
        /// </summary>
        private static volatile DynamicLicensing instance;
        /// <summary>
        /// Parsed license tree; null means no license. HasLicense reads it directly, and everything
        /// else goes through LicenseData.
        /// </summary>
        private dynamic license;

        /// <summary>
        /// Guards singleton creation and reset, and also serializes CheckAndSetLastTimeStamp and
        /// TrySetDecrypted; both of those then take decryptionLock inside the LicenseData setter,
        /// so the lock order is always instanceLock then decryptionLock.
        /// </summary>
        private static readonly object instanceLock = new object();
        /// <summary>
        /// Taken by the LicenseData setter and by DecryptedLicense, so a license is never replaced
        /// while it is being serialized to JSON.
        /// </summary>
        private static readonly object decryptionLock = new object();
        private static readonly object machineIdLock = new object();

        /// <summary>
        /// Cached per instance and volatile for the double-checked initialization in MachineId; it
        /// is only recomputed after the singleton is discarded.
        /// </summary>
        private volatile string machineId;
        /// <summary>
        /// Starts valid; only CheckAndSetLastTimeStamp changes it.
        /// </summary>
        private bool isLicenseTimeStampValid = true;

        public static DynamicLicensing Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Double-checked locking: the lock is taken only while no instance exists, and the
                // second test stops two racing threads from both constructing one.
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                        {
                            instance = new DynamicLicensing();
                        }
                    }
                }

                return instance;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DynamicLicensing()
        {
            // Reads the machine id and discards it, so any exception from obtaining it surfaces
            // from the first Instance access.
            MachineID.Value.ToString();
            IslicenseTimeStampValid = true;
        }

        public bool IslicenseTimeStampValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isLicenseTimeStampValid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { isLicenseTimeStampValid = value; }
        }

        private dynamic LicenseData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return license; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only writes are locked; reads through the getter are not.
                lock (decryptionLock)
                {
                    license = value;
                }
            }
        }

        public string MachineId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (machineId == null)
                {
                    lock (machineIdLock)
                    {
                        if (machineId == null)
                        {
                            // Example: with the environment variable set but its file missing or
                            // empty, GetTempMachineID still returns MachineID.Value, so the result
                            // matches the real id.
                            machineId = IsFakeMachineID() ? GetTempMachineID() : MachineID.Value;
                        }
                    }
                }

                return machineId;
            }
        }

        /// <summary>
        /// Reads the field directly, without taking decryptionLock.
        /// </summary>
        public bool HasLicense
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return license != null; }
        }

        public DateTime? Issued
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense)
                {
                    // The cast requires the parsed object to implement IDictionary<string,
                    // object>, as an ExpandoObject does; a missing key yields null instead of a
                    // runtime binder error.
                    if (((IDictionary<string, object>)LicenseData).ContainsKey("Issued"))
                        return DateTime.Parse(((string)LicenseData.Issued)).ToUniversalTime();
                }

                return null;
            }
        }

        public DateTime? CreatedDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense)
                {
                    if (((IDictionary<string, object>)LicenseData).ContainsKey("CreatedDate"))
                        return DateTime.Parse(((string)LicenseData.CreatedDate)).ToUniversalTime();
                }

                return null;
            }
        }

        public DateTime? ExpirationDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense)
                {
                    if (((IDictionary<string, object>)LicenseData).ContainsKey("ExpirationDate"))
                        return DateTime.Parse(((string)LicenseData.ExpirationDate)).ToUniversalTime();
                }

                return null;
            }
        }

        public bool IsExpired
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // No license, or no ExpirationDate key, counts as expired. A date in the past
                // compared against the current UTC time also returns true.
                DateTime? expireD = ExpirationDate;
                if (expireD.HasValue)
                    return (expireD.Value) < DateTime.Now.ToUniversalTime();
                return true;
            }
        }

        public bool IsWebAnonymous
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense && ((IDictionary<string, object>)LicenseData).ContainsKey("IsMultiUser"))
                {
                    bool result;

                    // Text that is not "true" or "false" (case-insensitive) gives false rather
                    // than throwing.
                    if (!bool.TryParse((string)LicenseData.IsMultiUser, out result))
                        return false;

                    return result;
                }
                return false;
            }
        }

        public int WebUsersCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense && ((IDictionary<string, object>)LicenseData).ContainsKey("NoGeneratablePassword"))
                {
                    int result;

                    // Non-numeric text gives 0, and Math.Max clamps negatives, so "-3" also gives
                    // 0.
                    if (!int.TryParse((string)LicenseData.NoGeneratablePassword, out result))
                        return 0;

                    return Math.Max(0, result);
                }
                return 0;
            }
        }

        public string Email
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The second test casts User the same way, so it relies on User being a nested
                // dictionary-like node rather than plain text.
                if (HasLicense && ((IDictionary<string, object>)LicenseData).ContainsKey("User") &&
                             ((IDictionary<string, object>)LicenseData.User).ContainsKey("Email"))
                {
                    return LicenseData.User.Email;
                }

                return null;
            }
        }

        public string FirstName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense && ((IDictionary<string, object>)LicenseData).ContainsKey("User") &&
                             ((IDictionary<string, object>)LicenseData.User).ContainsKey("FName"))
                {
                    return LicenseData.User.FName;
                }

                return null;
            }
        }

        public string LastName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense && ((IDictionary<string, object>)LicenseData).ContainsKey("User") &&
                             ((IDictionary<string, object>)LicenseData.User).ContainsKey("LName"))
                {
                    return LicenseData.User.LName;
                }

                return null;
            }
        }

        public string Password
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense && ((IDictionary<string, object>)LicenseData).ContainsKey("User") &&
                             ((IDictionary<string, object>)LicenseData.User).ContainsKey("Pass"))
                {
                    return LicenseData.User.Pass;
                }

                return null;
            }
        }

        public bool IsTrial
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense && ((IDictionary<string, object>)LicenseData).ContainsKey("LicenseType"))
                {
                    bool isT = false;
                    // The same rule as IsWebAnonymous applies: only a value that parses as true
                    // makes this true; anything else is false.
                    return bool.TryParse(LicenseData.LicenseType, out isT) && isT;
                }

                return false;
            }
        }

        public string EncryptedLicenese
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense)
                    return Encripter.Encrypt(DecryptedLicense, MachineId);

                return string.Empty;
            }
        }

        public string DecryptedLicense
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (HasLicense)
                {
                    lock (decryptionLock)
                    {
                        // Checked again under the lock because the license may have been cleared
                        // between the first test and acquiring the lock.
                        if (HasLicense)
                            return JsonConverter.ToJson(LicenseData);
                    }
                }

                return string.Empty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshLicense()
        {
            // Returns early without locking when nothing exists. Dropping the instance discards
            // both the license and the cached machine id.
            if (instance == null)
                return;

            lock (instanceLock)
            {
                instance = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsFakeMachineID()
        {
            // Only the variable's presence is tested, not whether its file exists.
            string fileAddress = Environment.GetEnvironmentVariable(MACHINE_ID_ENV, EnvironmentVariableTarget.User);

            return fileAddress != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetTempMachineID()
        {
            string fileAddress = Environment.GetEnvironmentVariable(MACHINE_ID_ENV, EnvironmentVariableTarget.User);
            string encryptedString = string.Empty;

            // A missing file leaves the string empty, which selects the real machine id below.
            if (fileAddress != null && File.Exists(fileAddress))
                using (StreamReader sw = new StreamReader(fileAddress))
                {
                    encryptedString = sw.ReadToEnd();
                }

            // The file content is decrypted with the real machine id as the key, matching how
            // CreateFakeMachineID encrypts it.
            return String.IsNullOrEmpty(encryptedString) ? MachineID.Value : Encripter.Decrypt(encryptedString, MachineID.Value);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckAndSetLastTimeStamp()
        {
            // Takes instanceLock, so it cannot interleave with TrySetDecrypted.
            lock (instanceLock)
            {
                if (LicenseData == null)
                    return;

                bool isExistLastTimestamp = ((IDictionary<string, object>)LicenseData).ContainsKey("LastTimestamp");
                if (isExistLastTimestamp)
                {
                    string timestamp = (string)LicenseData.LastTimestamp;
                    // Parsed with the invariant culture, matching the format written at the end of
                    // this method.
                    DateTime parsedTimestamp = DateTime.Parse(timestamp, CultureInfo.InvariantCulture);
                    // Example: a stored timestamp 30 hours ahead of now marks the timestamp
                    // invalid. The method then returns without recording the current time.
                    if (parsedTimestamp > DateTime.Now.AddHours(24))
                    {
                        IslicenseTimeStampValid = false;
                        LicenseData.LastTimestamp = true;
                        return;
                    }
                    else
                    {
                        LicenseData.LastTimestamp = false;
                        IslicenseTimeStampValid = true;
                    }
                }

                // Also runs when the key is absent, so the first call adds it. The change lives
                // only in memory until DecryptedLicense or EncryptedLicenese serializes the data.
                LicenseData.LastTimestamp = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static dynamic GetExpando(Stream encyptedStream)
        {
            return XmlConverter.GetExpandoFromXml(encyptedStream, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetEncrypted(string encryptedlicense)
        {
            try
            {
                // Empty input clears any stored license.
                if (string.IsNullOrEmpty(encryptedlicense))
                {
                    LicenseData = null;
                    return;
                }

                // A license encrypted for a different machine id fails here or at the Machine
                // comparison below.
                string dec = Encripter.Decrypt(encryptedlicense, MachineId);

                using (Stream stream = GenerateStreamFromString(dec))
                {
                    dynamic license = GetExpando(stream);

                    if (!((IDictionary<string, object>)license).ContainsKey("Licence") ||
                        !((IDictionary<string, object>)license).ContainsKey("LicenseType") ||
                        !((IDictionary<string, object>)license).ContainsKey("Customer") ||
                        !((IDictionary<string, object>)license).ContainsKey("Machine"))
                    {
                        throw new CorruptedException();
                    }

                    // Assigning the dynamic value to a string converts it at runtime; a non-string
                    // value throws and lands in the catch.
                    string mcigline = license.Machine;

                    if (mcigline != MachineId)
                        throw new MachineIdMismatchException();

                    LicenseData = license;
                }
            }
            catch (Exception)
            {
                LicenseData = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDecrypted(string decryptedlicense)
        {
            try
            {
                // Unlike the other setters, this one checks no required keys and no Machine value,
                // and any parse failure propagates to the caller.
                if (string.IsNullOrEmpty(decryptedlicense))
                {
                    LicenseData = null;
                    return;
                }

                using (Stream stream = GenerateStreamFromString(decryptedlicense))
                {
                    LicenseData = GetExpando(stream);
                }
            }
            catch (Exception e)
            {
                throw (e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TrySetDecrypted(string decryptedlicense, bool isThrowing)
        {
            // The whole parse, validation and store happens under instanceLock.
            lock (instanceLock)
            {

                try
                {
                    if (string.IsNullOrEmpty(decryptedlicense))
                    {
                        // isThrowing chooses between an exception and false. In both cases any
                        // previously stored license is left unchanged, unlike SetEncrypted, which
                        // clears it.
                        if (isThrowing) throw new EmptyException();
                        return false;
                    }

                    using (Stream stream = GenerateStreamFromString(decryptedlicense))
                    {
                        dynamic license = GetExpando(stream);

                        if (!((IDictionary<string, object>)license).ContainsKey("Licence") ||
                            !((IDictionary<string, object>)license).ContainsKey("LicenseType") ||
                            !((IDictionary<string, object>)license).ContainsKey("Customer") ||
                            !((IDictionary<string, object>)license).ContainsKey("Machine"))
                        {
                            if (isThrowing) throw new CorruptedException();
                            return false;
                        }

                        string mcigline = license.Machine;

                        if (mcigline != MachineId)
                        {
                            if (isThrowing) throw new MachineIdMismatchException();
                            return false;
                        }

                        LicenseData = license;
                        return true;
                    }
                }
                catch (DecryptionException ex)
                {
                    // A DecryptionException is rethrown unchanged. Any other exception is wrapped
                    // in a DecryptionException, including those thrown above unless they derive
                    // from it.
                    if (isThrowing) throw ex;
                    return false;
                }
                catch (Exception ex)
                {
                    if (isThrowing) throw new DecryptionException(ex.Message, ex);
                    return false;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncryptLicenseStr(string decryptedlicense, string key)
        {
            try
            {
                // Null input gives an empty string. The key is supplied by the caller rather than
                // taken from MachineId.
                return decryptedlicense != null ? Encripter.Encrypt(decryptedlicense, key) : string.Empty;
            }
            catch (Exception e)
            {
                throw (e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Stream GenerateStreamFromString(string s)
        {
            // The caller owns the returned MemoryStream and disposes it with using.
            var bytes = Encoding.UTF8.GetBytes(s);
            var stream = new MemoryStream(bytes);
            return stream;
        }

        /// <summary>
        /// Reset licensing
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Reset()
        {
            // Same effect as RefreshLicense, but it always takes the lock.
            lock (instanceLock)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Create fake machine id
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateFakeMachineID(string machineID)
        {
            // file address path to put fake machine id
            string fileAddress = Path.Combine(LicenseManagement.CommonApplicationDataSisene, "FakeMachine.txt");
            // Environment variable is use to address file path
            Environment.SetEnvironmentVariable(MACHINE_ID_ENV, fileAddress, EnvironmentVariableTarget.User);

            // encrypted string for file
            string encryptedString = Encripter.Encrypt(machineID, MachineID.Value);

            // put encrypted string in path
            using (StreamWriter sw = new StreamWriter(fileAddress))
            {
                // The id is encrypted with the real machine id, so only GetTempMachineID on the
                // same machine can read it back. An instance that already cached its MachineId
                // keeps the old value until Reset or RefreshLicense.
                sw.Write(encryptedString);
            }
        }

        /// <summary>
        /// Delete fake machine id
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteFakeMachineID()
        {
            string fileAddress = Path.Combine(LicenseManagement.CommonApplicationDataSisene, "FakeMachine.txt");
            if (File.Exists(fileAddress))
                File.Delete(fileAddress);
            // Passing null removes the user-scope variable, but an instance that already cached
            // the substitute id keeps using it until it is reset.
            Environment.SetEnvironmentVariable(MACHINE_ID_ENV, null, EnvironmentVariableTarget.User);
        }
    }
}
