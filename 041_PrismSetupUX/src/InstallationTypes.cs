using System;
using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://tempuri.org/FeatureTreeSchema.xsd")]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "http://tempuri.org/FeatureTreeSchema.xsd", IsNullable = false)]
public class InstallationTypes
{

    private InstallationTypesInstallationType installationTypeField;

    public InstallationTypesInstallationType InstallationType
    {
        get
        {
            return this.installationTypeField;
        }
        set
        {
            this.installationTypeField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://tempuri.org/FeatureTreeSchema.xsd")]
public class InstallationTypesInstallationType
{

    private InstallationTypesInstallationTypeFeature featureField;

    private string idField;

    private string nameField;

    private bool selectedField;

    public InstallationTypesInstallationType()
    {
        this.selectedField = false;
    }

    public InstallationTypesInstallationTypeFeature Feature
    {
        get
        {
            return this.featureField;
        }
        set
        {
            this.featureField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
    public string Id
    {
        get
        {
            return this.idField;
        }
        set
        {
            this.idField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool Selected
    {
        get
        {
            return this.selectedField;
        }
        set
        {
            this.selectedField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://tempuri.org/FeatureTreeSchema.xsd")]
public class InstallationTypesInstallationTypeFeature
{

    private InstallationTypesInstallationTypeFeatureID idField;

    private bool selectedField;

    public InstallationTypesInstallationTypeFeature()
    {
        this.selectedField = true;
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public InstallationTypesInstallationTypeFeatureID Id
    {
        get
        {
            return this.idField;
        }
        set
        {
            this.idField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool Selected
    {
        get
        {
            return this.selectedField;
        }
        set
        {
            this.selectedField = value;
        }
    }
}
