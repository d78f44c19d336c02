// The package's files name sibling namespaces by their short forms (Runtime.AES.*, Libraries.QuestionComposition.*,
// Core.Visualization.*), as they resolved under the namespace the code was written in.
global using Runtime = Prism.Runtime;
global using Libraries = Prism.Libraries;
global using Core = LanveRel;
// Types of the root namespace Prism (OxygenLicense, PrismVersion) are named unqualified, as they were in scope there.
global using Prism;
