/*
 * Parses command-line strings into one optional file argument plus a dictionary of switches keyed
 * by lowercase name, and keeps the latest parse in a static field. Each ParseCommandLineArgs call
 * builds a new instance that merges in the switches of the previous one. Switches therefore pile
 * up across calls, while the file argument comes only from the latest call. Lookups, removals and
 * IsViewer all work on that merged dictionary, and Filename and IsValidFilename read the file
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;

namespace Prism.Runtime.AES
{
    public class ApplicationInstanceCmdArgs
    {
        /// <summary>
        /// Set by ParseArgument for each string naming an existing file, so with several such
        /// strings the last one wins; null when none was given or after RemoveFile.
        /// </summary>
        private CommandLineFileArgument _fileArgument;
        /// <summary>
        /// Keys are the switch text lowercased with one leading slash removed, e.g. "/Viewer" is
        /// stored under "viewer"; values keep the original casing.
        /// </summary>
        private Dictionary<String, CommandLineArgument> _arguments;

        /// <summary>
        /// Most recent parse result, read by ParsedArgs and fed back into the next
        /// ParseCommandLineArgs call.
        /// </summary>
        static ApplicationInstanceCmdArgs _lastParsed;

        protected ApplicationInstanceCmdArgs(String[] args, ApplicationInstanceCmdArgs lastParsedArgs)
            : this(args)
        {
            if (lastParsedArgs != null)
            {
                foreach (KeyValuePair<String, CommandLineArgument> pair in lastParsedArgs._arguments)
                {
                    // This copy runs after this(args) has parsed the new strings, so an entry from
                    // the earlier parse replaces a new entry with the same key; the earlier file
                    // argument is not carried over.
                    _arguments[pair.Key] = pair.Value;
                }
            }
        }

        protected ApplicationInstanceCmdArgs(String[] args)
        {
            _arguments = new Dictionary<String, CommandLineArgument>();
            if (args == null)
                return;

            for (int i = 0; i < args.Length; i++)
            {
                ParseArgument(args[i]);
            }
        }

        private void ParseArgument(String arg)
        {

            if (arg == null)
                return;


            // A string is taken as a file when a file exists at that path at parse time; anything
            // else becomes a switch, and a repeated switch overwrites the earlier one.
            if (File.Exists(arg))
            {
                _fileArgument = new CommandLineFileArgument(arg);
            }
            else
            {
                CommandLineArgument cmdLineArg = new CommandLineArgument(arg);
                _arguments[cmdLineArg.Argument.ToLower()] = cmdLineArg;
            }
        }

        public static ApplicationInstanceCmdArgs ParsedArgs
        {
            get
            {
                // Lazily creates an empty instance so callers get a non-null object before any
                // parse has run.
                if (_lastParsed == null)
                {
                    _lastParsed = new ApplicationInstanceCmdArgs(new String[0]);
                }
                return _lastParsed;
            }
        }

        public static ApplicationInstanceCmdArgs ParseCommandLineArgs(ReadOnlyCollection<String> args)
        {
            // Copies into an array so both overloads share the merging path of the array overload.
            String[] nativeArgs = new String[args.Count];
            for (int i = 0; i < args.Count; i++)
            {
                nativeArgs[i] = args[i];
            }

            return ParseCommandLineArgs(nativeArgs);
        }

        public static ApplicationInstanceCmdArgs ParseCommandLineArgs(String[] args)
        {
            // last parsed
            _lastParsed = new ApplicationInstanceCmdArgs(args, _lastParsed);
            return _lastParsed;
        }

        public void RemoveFile()
        {
            _fileArgument = null;
        }

        public void RemoveByPrefix(String prefix)
        {
            // Keys are copied first because removing from a Dictionary while enumerating its Keys
            // throws InvalidOperationException.
            String[] keys = _arguments.Keys.ToArray<String>();
            foreach (String key in keys)
            {
                if (key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    _arguments.Remove(key);
                }
            }
        }

        public String GetPartial(String partialMatch)
        {
            // A null partial gives String.Empty, whereas no match gives null.
            if (partialMatch == null)
                return String.Empty;

            // Contains is ordinal and case-sensitive while keys are lowercase, so a partial with
            // capitals never matches; with several matches the first in dictionary order is used,
            // and the stored Argument is returned rather than the key.
            String key = _arguments.Keys.FirstOrDefault(s => s.Contains(partialMatch));
            if (key != null)
                return _arguments[key].Argument;
            return null;
        }

        public bool ContainsPartial(String partialMatch)
        {
            if (partialMatch == null)
                return false;

            return (_arguments.Keys.Count(s => s.Contains(partialMatch)) > 0);
        }

        public bool Contains(String argument)
        {
            if (argument == null)
                return false;

            // The name is lowercased to match the stored keys, but no slash is stripped here, so
            // "/viewer" does not find the "viewer" entry.
            return _arguments.ContainsKey(String.Intern(argument.ToLower()));
        }

        public void RemoveArgument(String argument)
        {
            if (argument == null)
                return;

            argument = argument.ToLower();
            _arguments.Remove(argument);
        }

        public bool IsViewer
        {
            get
            {
                // True when "viewer" or "/viewer" was passed in any casing, in this or an earlier
                // parse.
                return _arguments.ContainsKey("viewer");
            }
        }

        public String Filename
        {
            get
            {
                if (_fileArgument == null)
                    return null;
                return _fileArgument.Filename;
            }
        }

        public bool IsValidFilename
        {
            get
            {
                // Rechecks the disk, since the file may have been removed after parsing.
                return (_fileArgument != null) && File.Exists(_fileArgument.Filename);
            }
        }
    }

    public class CommandLineArgument
    {
        internal CommandLineArgument(String argument)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(argument, "argument");

            // Only one slash is removed: "//x" is stored as "/x".
            if (argument.StartsWith("/"))
                argument = argument.Substring(1);

            Argument = argument;
        }

        public String Argument
        {
            get;
            protected set;
        }
    }

    public class CommandLineFileArgument : CommandLineArgument
    {
        /// <summary>
        /// Passes "/file" so the base Argument reads "file"; the path itself is kept in Filename.
        /// </summary>
        internal CommandLineFileArgument(String file)
            : base("/file")
        {
            Filename = file;
        }

        public String Filename
        {
            get;
            protected set;
        }
    }


}
