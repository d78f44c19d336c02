namespace LanveRel.InformationSourceManager.Tools
{
}
