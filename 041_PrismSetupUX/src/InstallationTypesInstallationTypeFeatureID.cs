using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("xsd", "4.0.30319.1")]
[XmlType(AnonymousType = true, Namespace = "http://tempuri.org/FeatureTreeSchema.xsd")]
public enum InstallationTypesInstallationTypeFeatureID
{
    Prism_RenneTiaManager_Feature,

    PrismServerConsole_Feature,

    PrismBIStudio_Feature,

    IIsExpressFeature,

    [XmlEnum("PrismBIStudio_Feature")]
    PrismBIStudio_Feature1,

    PrismServerlocalFeature,

    [XmlEnum("Prism_RenneTiaManager_Feature")]
    Prism_RenneTiaManager_Feature1,

    [XmlEnum("PrismServerConsole_Feature")]
    PrismServerConsole_Feature1,

    [XmlEnum("PrismBIStudio_Feature")]
    PrismBIStudio_Feature2,

    PrismServerServiceFeature,

    IIsFeature,

    [XmlEnum("PrismServerServiceFeature")]
    PrismServerServiceFeature1,
}
