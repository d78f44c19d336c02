/*
 * Reads, writes and deletes named values under HKEY_CLASSES_ROOT, addressed by a
 * backslash-separated subkey path, and defines an exception type for registry errors. Each method
 * walks the path one segment at a time from the classes root. Read and Delete stop quietly when a
 * segment is missing. Write creates any missing segments and picks the stored value kind from the
 * value's .NET type. For uint and enum values, Write keeps the kind an existing value already has.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Prism.Runtime.Common.FileAssociation
{
    /// <summary>
    /// Registry exceptions
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class RegistryException : ApplicationException
    {
        public RegistryException()
            : base()
        {
        }

        public RegistryException(string message)
            : base(message)
        {
        }

        public RegistryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class RegistryWrapper
    {
        /// <summary>
        /// Returns the raw value with environment-variable references left unexpanded. Returns null
        /// when any segment or the value itself is absent.
        /// </summary>
        public object Read(string path, string valueName)
        {
            RegistryKey key = Registry.ClassesRoot;
            // For example, "txtfile\shell\open" splits into three segments that are opened in
            // turn.
            string[] names = path.Split('\\');
            if ((null == names) || (0 == names.Length))
            {
                return null;
            }

            for (int i = 0; i < names.Length; ++i)
            {
                key = key.OpenSubKey(names[i]);
                if (null == key)
                {
                    return null;
                }

                // Only the last segment's key is asked for the value; earlier keys are just steps
                // along the path.
                if (i == (names.Length - 1))
                {
                    return key.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                }
            }

            return null;
        }

        /// <summary>
        /// Stores the value at the end of the path, creating intermediate subkeys as needed. A
        /// value whose type is not string, uint, enum or Guid is not written.
        /// </summary>
        public void Write(string path, string valueName, object value)
        {
            RegistryKey key = Registry.ClassesRoot;
            RegistryKey parentKey = key;
            string[] names = path.Split('\\');
            if ((null == names) || (0 == names.Length))
            {
                return;
            }

            for (int i = 0; i < names.Length; ++i)
            {
                // Each segment is opened writable so that the last one can accept SetValue.
                key = key.OpenSubKey(names[i], true);
                if (null == key)
                {
                    // parentKey trails key by one step, so a missing segment is created under the
                    // key just before it.
                    key = parentKey.CreateSubKey(names[i]);
                }

                if (i == (names.Length - 1))
                {
                    if (value is string)
                    {
                        key.SetValue(valueName, value.ToString());
                    }
                    else if ((value is uint) || (value.GetType().IsEnum))
                    {
                        // Need to avoid overriding existing 
                        // value kind (see comments below)
                        object curValue = key.GetValue(valueName, null);                        
                        // A value that does not exist yet is written as a DWORD.
                        if (curValue == null)
                        {
                            // The value does not exist
                            key.SetValue(valueName, value, RegistryValueKind.DWord);
                        }
                        else
                        {
                            // When the registry check for some registry keys in 
                            // HKEY_CLASSES_ROOT\Word.Document.8, the values are treated as 
                            // strings even they are DWORD values (in the file)
                            RegistryValueKind valueKind = key.GetValueKind(valueName);
                            // An existing value keeps its stored kind, so a value held as binary
                            // or string is not turned into a DWORD.
                            if (valueKind == RegistryValueKind.DWord)
                            {
                                key.SetValue(valueName, value, RegistryValueKind.DWord);
                            }
                            else if (valueKind == RegistryValueKind.Binary)
                            {
                                uint v = (uint)value;
                                // Bytes are laid out little-endian; for example, 0x12345678
                                // becomes 78 56 34 12.
                                byte[] buffer = new byte[4];

                                buffer[0] = (byte)(v & 0xFF);
                                buffer[1] = (byte)((v & 0xFF00) >> 8);
                                buffer[2] = (byte)((v & 0xFF0000) >> 16);
                                buffer[3] = (byte)((v & 0xFF000000) >> 24);

                                key.SetValue(valueName, buffer, RegistryValueKind.Binary);
                            }
                            else if (valueKind == RegistryValueKind.String)
                            {
                                // String-kind values are stored as "x" plus eight uppercase hex
                                // digits; for example, 255 becomes "x000000FF".
                                key.SetValue(valueName, "x" + ((uint)value).ToString("X8"));
                            }
                        }
                    }
                    else if (value is Guid)
                    {
                        // Format "B" writes the GUID in braces, as in
                        // {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
                        key.SetValue(valueName, ((Guid)value).ToString("B"));
                    }
                }

                parentKey = key;
            }

            if (null != key)
            {
                // Only the key for the final segment is closed here.
                key.Close();
            }
        }

        /// <summary>
        /// Opens each segment writable and returns silently at the first missing one.
        /// </summary>
        public void Delete(string path, string valueName)
        {
            RegistryKey key = Registry.ClassesRoot;
            string[] names = path.Split('\\');
            if ((null == names) || (0 == names.Length))
            {
                return;
            }

            for (int i = 0; i < names.Length; ++i)
            {
                key = key.OpenSubKey(names[i], true);
                if (null == key)
                {
                    return;
                }

                if (i == (names.Length - 1))
                {
                    // Passing false means a missing value is ignored rather than raising an
                    // exception.
                    key.DeleteValue(valueName, false);
                }
            }
        }
    }
}
