/*
 * Keeps a process-wide registry of client application manifests, keyed by type, plus named app
 * restrictions, and renders a manifest's output on request. Rendered text is cached under the
 * manifest type and culture name joined by '|'. WriteResource serves a cached string when one
 * exists; otherwise it renders the manifest live and, for cachable manifests, fills the cache on a
 * background task. The static constructor hooks file watchers so that any change clears the cache
 * and rebuilds the type map by reloading every root manifest in registration order. Registration
 * and rebuilds run under one lock, while lookups read the maps without it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Maestro.Core.Branding;
using Maestro.Core;
using Logger = Prism.Runtime.Base.Tools.Logger;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources.Branding;
using ValvaRo.Storage;
using System.Reactive.Linq;

namespace Prism.Web
{
	/// <summary>
	/// Builds client resources from registered manifests, keyed by manifest type, and caches the
	/// rendered text per type and culture in a process-wide store.
	/// </summary>
	public class ClientApplication
	{
		/// <summary>
		/// Shared by all requests, with keys built from the manifest type and culture name and
		/// values holding the rendered text.
		/// </summary>
		static IStorage _cache = new MemoryStorage();
		static readonly object SyncRoot = new object();
		/// <summary>
		/// Root manifests in registration order, and only these are replayed when the watchers
		/// trigger a rebuild.
		/// </summary>
		static List<ClientApplicationManifest> _registeredManifests = new List<ClientApplicationManifest>();
		static ConcurrentDictionary<string, IAppRestriction> _restrictions = new ConcurrentDictionary<string, IAppRestriction>();
		/// <summary>
		/// Each rebuild swaps in a freshly built map instead of editing this one in place, so a
		/// lookup sees either the old map or the new one.
		/// </summary>
		static ConcurrentDictionary<string, ClientApplicationManifest> _manifests = new ConcurrentDictionary<string, ClientApplicationManifest>();

		static System.IO.ThrottledFileSystemWatcher _debugWatcher;

		static ClientApplication()
		{
			if (CommonConstants.IsDebug)
			{
				// In debug builds, changes anywhere under the parent of the application folder
				// trigger a rebuild, throttled to 200 ms.
				_debugWatcher = new System.IO.ThrottledFileSystemWatcher(new DirectoryInfo(FileSystemProxy.AppFolder).Parent.FullName, TimeSpan.FromMilliseconds(200));
				_debugWatcher.Changed += ResourceWatcherChanged;
				_debugWatcher.IncludeSubdirectories = true;
				_debugWatcher.EnableRaisingEvents = true;
			}

			// A failure to start the configuration watcher is logged and swallowed so the type
			// still initializes, but changes in that folder then go unnoticed.
			try
			{
				new ClientResourceWatcher(FileSystemProxy.ConfigurationFolder, ResourceWatcherChanged).Start();
			}
			catch (Exception exc)
			{
				Logger.Instance.AppendException(exc, "ClientApplication.CTOR.ConfigurationFolder");
			}
		}

		static void ResourceWatcherChanged(object sender, EventArgs e)
		{
			lock (SyncRoot)
			{
				if (_cache != null)
					_cache.Clear();

				var m = new ConcurrentDictionary<string, ClientApplicationManifest>();
				foreach (var manifest in _registeredManifests)
				{
					// Each root is added before its Reload, so a manifest can resolve itself and
					// the roots before it in the new map; a type an earlier root holds stays with
					// it, and Load merges into it or replaces it through Override.
					m.TryAdd(manifest.Type, manifest);
					manifest.Reload(m);
				}
				_manifests = m;
			}
		}

		internal static void Register(ClientApplicationManifest manifest, bool isRoot)
		{
			if (manifest == null) return;
			lock (SyncRoot)
			{
				// Loads into the live map, and with isRoot false the manifest is not kept for
				// replay by later rebuilds.
				manifest.Reload(_manifests);
				if (isRoot)
					_registeredManifests.Add(manifest);
			}
		}

        public static void Register(string name, IAppRestriction restriction)
        {
            PrismNullArgumentException.VerifyNotNull(name, "name");
            PrismNullArgumentException.VerifyNotNull(restriction, "restriction");

            lock (SyncRoot)
            {
                // A second registration under the same name replaces the first.
                _restrictions[name] = restriction;
            }
        }

		public static void Register(IEnumerable<IAppRestriction> restrictions)
        {
			lock (SyncRoot)
            {
				foreach (var restriction in restrictions)
				{
					// The key comes from the runtime type name, so two restrictions of the same
					// class overwrite each other.
					var name = restriction.GetType().Name.ToLower().RemoveAll("restriction");
					_restrictions[name] = restriction;
				}
			}
        }

        public static void Register(IAppRestriction restriction)
        {
            PrismNullArgumentException.VerifyNotNull(restriction, "restriction");

			Register(new[] { restriction });
		}

        public static IAppRestriction TryGetRestriction(string name)
        {
            if(name == null)
				return null;
			
			var restric = (IAppRestriction)null;
			// Only surrounding whitespace is trimmed, and the dictionary uses its default
			// comparer, so names match case-sensitively.
			_restrictions.TryGetValue(name.Trim(), out restric);
			return restric;
        }

		public static IList<IAppRestriction> TryGetRestrictions(params string[] names)
		{
			if (names == null)
				return null;

			var restric = (IAppRestriction)null;
			var list = new List<IAppRestriction>(names.Length);

			foreach (var name in names)
				if ((restric = TryGetRestriction(name)) != null)
					list.Add(restric);

			// Unknown names are skipped, and null rather than an empty list signals that none
			// matched.
			return list.Count == 0 ? null : list;
		}

        public static void Register(Source manifestsource)
        {
			if (manifestsource == null)
				return;

			lock (SyncRoot)
			{
				Register(new ClientApplicationManifest(manifestsource));
				using (var stream = manifestsource.OpenRead())
					XElement.Load(stream);
			}
        }

		public static void Register(ClientApplicationManifest manifest)
		{
			Register(manifest, true);
		}

		public static IStorage Cache
		{
			get { return _cache; }
			// Assignment succeeds only while the current cache is null and throws otherwise.
			set
			{
				if (_cache != null)
					throw new InvalidOperationException("Cache property cannot be changed once assigned.");
				_cache = value;
			}
		}

		public static string GetResource(string type)
		{
			var builder = new StringBuilder();
			using (var writer = new StringWriter(builder))
				WriteResource(writer, type);
			return builder.ToString();
		}

		public static void WriteResource(TextWriter writer, string type)
		{
			PrismNullArgumentException.VerifyNotNull(writer, "writer");
			if (_cache != null)
			{
				// For example, type "main" under en-US looks up "main|en-US".
				string c = _cache.Get<string>(type + "|" + CultureInfo.CurrentCulture.Name);
				object o = c;
				if (c != null)
				{
					if (o is string)
						writer.Write((string) o);
					else
						throw new NotSupportedException("unsupported cached value");
					return;
				}
			}

			ClientApplicationManifest m;
			if (!_manifests.TryGetValue(type, out m))
				throw new ManifestNotFoundException(string.Format("The manifest, '{0}', was not found", type));

			// The requester always gets a live render, and the cached copy is produced separately
			// with false.
			m.WriteTo(writer, true);

			if (_cache != null && m.IsCachable)
			{
				var culture = CultureInfo.CurrentCulture;
				// The culture is captured here so the background task renders and keys the entry
				// for the requester's culture, not the worker thread's.
				var task = new Task(() => System.Culture.Execute(culture, () =>
				{
					// Any failure is swallowed, which leaves the key empty so the next request
					// renders live again.
					try
					{
						var builder = new StringBuilder();
						using (var mwriter = new StringWriter(builder))
							m.WriteTo(mwriter, false);
						_cache.Set(type + "|" + culture.Name, builder.ToString());
					}
					catch {}
				}));

				// The task is not awaited, so requests that arrive before the entry is stored each
				// render live and start their own task.
				task.Start();
			}
		}
	}
}
