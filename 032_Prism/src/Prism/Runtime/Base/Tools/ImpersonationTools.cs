using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Prism.Runtime.Base.Win32;

namespace Prism.Runtime.Base.Tools
{
    /// <summary>
    /// Helper routines for dealing with impersonation requests.
    /// </summary>
    public static class ImpersonationTools
    {
        /// <summary>
        /// Values passed to LogonUser: 2 asks for an interactive logon, and 0 lets the system
        /// choose its default logon provider.
        /// </summary>
        private const int LOGON_TYPE_INTERACTIVE = 2;
        private const int LOGON_TYPE_PROVIDER_DEFAULT = 0;

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error read the failure code after LogonUser
        /// returns false.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(
            string userName,
            string domain,
            string passWord,
            int logonType,
            int logonProvider,
            ref IntPtr accessToken);

        [DllImport("Netapi32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int NetUserGetInfo(
            [MarshalAs(UnmanagedType.LPWStr)] string ServerName,
            [MarshalAs(UnmanagedType.LPWStr)] string UserName,
            int level,
            out IntPtr BufPtr);

        /// <summary>
        /// Tries to log the user in.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <returns>True if the user could be logged in, otherwise false.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Logon(string domain, string user, string password)
        {
            IntPtr hToken = IntPtr.Zero;
            try
            {
                // Failure is reported only by the exception, so the return value is always true.
                // On success the token is closed straight away, so this only checks the
                // credentials and leaves no impersonation behind.
                if (LogonUser(user, domain, password, LOGON_TYPE_INTERACTIVE,
                       LOGON_TYPE_PROVIDER_DEFAULT, ref hToken) == false)
                {
                    throw new Exception(VWin32.GetErrorMessage(Marshal.GetLastWin32Error()));
                }
            }
            finally
            {
                // The check is needed because LogonUser may leave hToken at zero when it fails;
                // the handle is closed even when the throw above fires.
                if (hToken != IntPtr.Zero)
                {
                    VWin32.CloseHandle(hToken);
                }
            }

            return true;
        }

        /// <summary>
        /// Tries to get user context.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <returns>The user context in case context could be retrieved successfully, otherwise false.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static WindowsImpersonationContext TryGetContext(string domain, string user, string password)
        {
            IntPtr hToken = IntPtr.Zero;
            WindowsImpersonationContext context = null;
            try
            {
                // A failed logon is not an error here: context stays null and no Win32 error is
                // read.
                if (LogonUser(user, domain, password, LOGON_TYPE_INTERACTIVE,
                       LOGON_TYPE_PROVIDER_DEFAULT, ref hToken) == true)
                {
                    // Impersonation begins here for the calling thread and lasts until the caller
                    // undoes the returned context.
                    context = WindowsIdentity.Impersonate(hToken);
                }
            }
            finally
            {
                if (hToken != IntPtr.Zero)
                {
                    VWin32.CloseHandle(hToken);
                }
            }
            return context;
        }

        /// <summary>
        /// Gets the user context.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <returns>The user context.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static WindowsImpersonationContext GetContext(string domain, string user, string password)
        {
            IntPtr hToken = IntPtr.Zero;
            WindowsImpersonationContext context = null;
            try
            {
                // Unlike TryGetContext, a failed logon throws with the Win32 error message; an
                // exception from Impersonate also propagates, and the token is still closed in
                // finally.
                if (LogonUser(user, domain, password, LOGON_TYPE_INTERACTIVE, LOGON_TYPE_PROVIDER_DEFAULT, ref hToken) == false)
                {
                    throw new Exception(VWin32.GetErrorMessage(Marshal.GetLastWin32Error()));
                }
                context = WindowsIdentity.Impersonate(hToken);
            }
            finally
            {
                if (hToken != IntPtr.Zero)
                {
                    VWin32.CloseHandle(hToken);
                }
            }
            return context;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SplitToUserDomain(string userLongName, ref string user, ref string domain)
        {
            // Both outputs are reset first, so every early return leaves user empty and domain
            // null.
            user = String.Empty;
            domain = null;
            if (String.IsNullOrEmpty(userLongName) || userLongName.Equals("/") || userLongName.Equals("\\"))
                return;

            int index = -1;
            // The split uses whichever separator occurs last. "CORP\ann" gives index 4, domain
            // "CORP" and user "ann"; "a\b/c" gives index 3, domain "a\b" and user "c".
            index = Math.Max(userLongName.LastIndexOf('\\'), userLongName.LastIndexOf('/'));
            if (index < 0)
            {
                user = userLongName;
                return;
            }
            // A leading separator, as in "\ann", gives index 0, so domain stays null and user is
            // "ann". A trailing separator, as in "CORP\", leaves user empty.
            if (index > 0)
                domain = userLongName.Substring(0, index);
            if (index < userLongName.Length - 1)
                user = userLongName.Substring(index + 1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static String SplitToUser(string userLongName)
        {
            if (String.IsNullOrEmpty(userLongName) || userLongName.Equals("/") || userLongName.Equals("\\"))
                return String.Empty;

            int index = -1;
            index = Math.Max(userLongName.LastIndexOf('\\'), userLongName.LastIndexOf('/'));
            if (index < 0)
                return userLongName;
            // A trailing separator gives Substring at Length, which returns an empty string,
            // matching SplitToUserDomain.
            return userLongName.Substring(index + 1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static String SplitToDomain(string userLongName)
        {
            if (String.IsNullOrEmpty(userLongName) || userLongName.Equals("/") || userLongName.Equals("\\"))
                return null;

            int index = -1;
            index = Math.Max(userLongName.LastIndexOf('\\'), userLongName.LastIndexOf('/'));
            if (index < 0)
                return null;
            // A domain is returned only when the separator is not the first character; "\ann"
            // gives null.
            if (index > 0)
                return userLongName.Substring(0, index);
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CombineUser(string user, string domain)
        {
            // The separator appears only with a non-empty domain: ("ann","CORP") gives "CORP\ann",
            // ("ann",null) gives "ann", and (null,"CORP") gives "CORP\".
            return String.Format("{0}{1}{2}",
                (String.IsNullOrEmpty(domain) ? String.Empty : domain),
                (String.IsNullOrEmpty(domain) ? String.Empty : "\\"),
                (String.IsNullOrEmpty(user) ? String.Empty : user));
        }
    }
}
