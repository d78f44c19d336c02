using AbacusBatch = LanveRel.InformationSourceManager.Abacus.Model.Querying.Batch;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
}
