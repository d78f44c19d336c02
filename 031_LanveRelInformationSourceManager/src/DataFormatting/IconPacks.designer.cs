using Prism.Runtime.Base.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.DataFormatting
{
	public class IconPack
	{
		public string Name { get; set; }

		public Uri[] Icons { get; set; }
	}

	public static class IconPacks
	{
		public static Action Initializer { get; set; }
		private static List<IconPack> _list = new List<IconPack>();
		private static Dictionary<string, IconPack> _map = new Dictionary<string, IconPack>();

		private static void TryInit()
		{
			if (_list.Count > 0 || Initializer == null)
			{
				return;
			}
			Initializer();
		}

		public static int PacksCount
		{
			get
			{
				TryInit();
				return _list.Count;
			}
		}

		/// <exception cref="PrismNullArgumentException">lmnt</exception>
		public static void AddPacks(XElement lmnt)
		{
			PrismNullArgumentException.VerifyNotNull(lmnt, "lmnt");
			foreach (var e in lmnt.Descendants("IconPack").Select(x => x))
			{
				AddPack(e);
			}
		}

		public static void AddPack(XElement lmnt)
		{
			PrismNullArgumentException.VerifyNotNull(lmnt, "lmnt");

			var name = lmnt.GetAttString("Name");

			var icons = lmnt
				.Descendants("Icon")
				.Select(x => new { element = x, uriAttribute = x.Attribute("Source") })
				.Where(a => a.uriAttribute != null)
				.Select(a => new Uri(a.uriAttribute.Value, UriKind.RelativeOrAbsolute))
				.ToArray();

			AddPack(new IconPack { Name = name, Icons = icons });
		}

		public static bool IsLoaded
		{
			get
			{
				return _list.Count > 0;
			}
		}

		/// <exception cref="PrismNullArgumentException">pack</exception>
		/// <exception cref="PrismNullArgumentException">pack.Name</exception>
		public static void AddPack(IconPack pack)
		{
			PrismNullArgumentException.VerifyNotNull(pack, "pack");

			PrismNullArgumentException.VerifyNotNullOrEmpty(pack.Name, "pack.Name");

			_list.Add(pack);
			_map.Add(pack.Name, pack);
		}

		public static IEnumerable<IconPack> Packs
		{
			get
			{
				TryInit();
				return _list.AsEnumerable();
			}
		}

		public static bool ContainsPack(string name)
		{
			TryInit();
			return _map.ContainsKey(name);
		}

		public static bool TryGetPack(string name, out IconPack iconPack)
		{
			TryInit();
			return _map.TryGetValue(name, out iconPack);
		}

		public static IconPack GetPack(string name)
		{
			TryInit();
			return _map[name];
		}
	}
}
