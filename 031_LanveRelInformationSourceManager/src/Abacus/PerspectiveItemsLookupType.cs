using System;
using Acknowledgment = LanveRel.InformationSourceManager.Abacus.Model.Acknowledgment;
using AbacusEntity = LanveRel.InformationSourceManager.Abacus.Model.AbacusEntity;
using DataColumnModifier = LanveRel.InformationSourceManager.Abacus.Model.DataColumnModifier;
using IMetadata = LanveRel.InformationSourceManager.Abacus.Model.IMetadata;
using Index = LanveRel.InformationSourceManager.Abacus.Model.Index;
using MetaData = LanveRel.InformationSourceManager.Abacus.Model.MetaData;
using Query = LanveRel.InformationSourceManager.Abacus.Querying.Query;

namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// Direction for looking up perspective items: only this one, or down or up the hierarchy.
    /// </summary>
    public enum PerspectiveItemsLookupType { This, Down, Up }
}
