/*
 * Lookup kinds This 0, Down 1 and Up 2; TableItems equals This.
 */
using System;
using IMetadata = LanveRel.InformationSourceManager.Abacus.Model.IMetadata;

namespace LanveRel.InformationSourceManager.Abacus
{
    public enum PerspectiveItemsLookupType { This, Down, Up, TableItems = This }
}
