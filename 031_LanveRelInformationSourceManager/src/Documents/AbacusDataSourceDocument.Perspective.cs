namespace LanveRel.InformationSourceManager.Documents
{
}
