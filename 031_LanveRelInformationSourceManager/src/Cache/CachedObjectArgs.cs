/*
 * Event arguments carrying one cached object wrapper, which only this assembly can supply and
 * listeners can only read.
 */
using System;

using LanveRel.Repository.Interfaces;

namespace LanveRel.InformationSourceManager.Cache
{
	public class CachedObjectArgs : EventArgs
	{
		protected CachedObjectWrap _object;

		internal CachedObjectArgs(CachedObjectWrap o)
		{
			_object = o;
		}

		public CachedObjectWrap CachedObject
		{
			get
			{
				return this._object;
			}
		}
	}
}
