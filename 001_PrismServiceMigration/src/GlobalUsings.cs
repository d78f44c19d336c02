// The migrators name LanveRel's namespaces by the short form Core.* (Core.InformationSharing.*), as they
// resolved under the namespace the code was written in.
global using Core = LanveRel;
