/*
 * Holds a package's name, version and assembly plus the types it declares, grouped by declaration
 * kind. Package.GetManifest fills it through RegisterTypes once per kind. Registering also pushes
 * each type into the global Types registry, and for messages and documents into the application's
 * messenger or clipboard. GetTypes returns a kind's array, FindType looks up registered types by
 * full name, and FindTypeFromAssembly searches the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Packages
{
    public sealed class Manifest
    {
        private String _version;
        private String _name;
        private Assembly _assembly;
        private IPackage _package;
        /// <summary>
        /// Full type name to type, for every kind except AutoCreatedDocument.
        /// </summary>
        private Dictionary<String, Type> _types;
        /// <summary>
        /// Declaration kind, cast to int, to all types registered under it in registration order.
        /// </summary>
        private Dictionary<int, Type[]> _mappedTypes;

        internal Manifest(IPackage package, Assembly assembly, String name, String version)
        {
            _package = package;
            _assembly = assembly;
            _name = name;
            _version = version;
            _types = new Dictionary<string, Type>();
            _mappedTypes = new Dictionary<int, Type[]>();
        }

        public Assembly Assembly
        {
            get { return _assembly; }
        }

        public String Name
        {
            get { return _name; }
        }

        public String Version
        {
            get { return _version; }
        }

        public IPackage Package
        {
            get { return _package; }
        }

        internal void RegisterDocumentType(Type type)
        {
            //Register document copy handlers 
            ApplicationInstance.Instance.Clipboard.TryRegisterConsumerType(type);
        }

        internal void RegisterTypes(Type[] types, ManifestDeclarationType dType)
        {


            if (!_mappedTypes.ContainsKey((int)dType))
            {
                _mappedTypes.Add((int)dType, types);
            }
            else
            {
                // A repeat call for a kind appends: two existing types plus three new ones give a
                // five-element array with the old ones first.
                Type[] nArray = _mappedTypes[(int)dType];
                Type[] array = new Type[types.Length + nArray.Length];
                nArray.CopyTo(array, 0);
                types.CopyTo(array, nArray.Length);
                _mappedTypes[(int)dType] = array;
            }
            // Auto-created documents are a subset of the Document list Package registers just
            // before, so here they only get their kind entry; registering them again would hit a
            // duplicate name in _types.
            if (dType == ManifestDeclarationType.AutoCreatedDocument)
                return;
            // place in a private map for mapping types by name or fully qualified name
            for (int i = 0; i < types.Length; i++)
            {
                // Add throws ArgumentException when a type with the same full name was already
                // registered under any kind.
                _types.Add(types[i].ToString(), types[i]);

                Types.RegisterType(types[i]);
                if (dType == ManifestDeclarationType.Message)
                {
                    // One instance per message type is built through its parameterless
                    // constructor; a type without one makes Activator throw.
                    ApplicationInstance.Instance.Messenger.AddMessage((Message)(Activator.CreateInstance(types[i])));
                }
                else if (dType == ManifestDeclarationType.Document)
                {
                    RegisterDocumentType(types[i]);
                }
            }
        }

        public Type[] GetTypes(ManifestDeclarationType dType)
        {
            // The indexer throws KeyNotFoundException for a kind never registered;
            // Package.GetManifest registers each of its ten kinds even when the array is empty.
            return _mappedTypes[(int)dType];
        }

        public Type FindType(String type)
        {
            if (type == null)
                throw Exceptions.NullReference("type");

            if (!_types.ContainsKey(type))
                return null;
            else
                return _types[type];
        }

        public Type FindTypeFromAssembly(String type)
        {
            if (type == null)
                throw Exceptions.NullReference("type");
            // Assembly.GetType returns null when no type with that full name exists.
            return _assembly.GetType(type);
        }
    }
}
