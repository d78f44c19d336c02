/*
 * Callback signature that receives the sending MetadataCache and a CachedObjectArgs.
 */
namespace LanveRel.InformationSourceManager.Cache
{
    public delegate void CachedObjectHandler(MetadataCache sender, CachedObjectArgs e);
}
