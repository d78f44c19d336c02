#pragma warning disable 1591

namespace ValvaRoenseClient.com.marketo {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("MktowsContextHeader", Namespace="http://www.marketo.com/mktows/", IsNullable=false)]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class MktowsContextHeaderInfo : System.Web.Services.Protocols.SoapHeader {
        
        private string targetWorkspaceField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string targetWorkspace {
            get {
                return this.targetWorkspaceField;
            }
            set {
                this.targetWorkspaceField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class ResultGetTags {
        
        private Tag[] tagListField;
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItemAttribute("tag", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public Tag[] tagList {
            get {
                return this.tagListField;
            }
            set {
                this.tagListField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class Tag {
        
        private string typeField;
        
        private string[] valuesField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItemAttribute("stringItem", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public string[] values {
            get {
                return this.valuesField;
            }
            set {
                this.valuesField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class SuccessGetTags {
        
        private ResultGetTags resultField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ResultGetTags result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class ParamsGetTags {
        
        private Tag[] tagListField;
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItemAttribute("tag", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public Tag[] tagList {
            get {
                return this.tagListField;
            }
            set {
                this.tagListField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class ProgressionStatus {
        
        private Attrib[] progressionStatusField;
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItemAttribute("attrib", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public Attrib[] progressionStatus {
            get {
                return this.progressionStatusField;
            }
            set {
                this.progressionStatusField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class Attrib {
        
        private string nameField;
        
        private string valueField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class TagStatus {
        
        private string tagValueField;
        
        private ProgressionStatus[] statusListField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tagValue {
            get {
                return this.tagValueField;
            }
            set {
                this.tagValueField = value;
            }
        }
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItemAttribute("progressionStatusItem", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public ProgressionStatus[] statusList {
            get {
                return this.statusListField;
            }
            set {
                this.statusListField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class ResultGetChannels {
        
        private TagStatus[] tagsField;
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItemAttribute("tagStatus", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public TagStatus[] tags {
            get {
                return this.tagsField;
            }
            set {
                this.tagsField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class SuccessGetChannels {
        
        private ResultGetChannels resultField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ResultGetChannels result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class ParamsGetChannels {
        
        private Tag tagField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Tag tag {
            get {
                return this.tagField;
            }
            set {
                this.tagField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class MergeStatus {
        
        private System.Nullable<int> winningLeadIdField;
        
        private bool winningLeadIdFieldSpecified;
        
        private int[] losingLeadIdListField;
        
        private LeadMergeStatusEnum statusField;
        
        private string errorField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public System.Nullable<int> winningLeadId {
            get {
                return this.winningLeadIdField;
            }
            set {
                this.winningLeadIdField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool winningLeadIdSpecified {
            get {
                return this.winningLeadIdFieldSpecified;
            }
            set {
                this.winningLeadIdFieldSpecified = value;
            }
        }
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        [XmlArrayItemAttribute("integerItem", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public int[] losingLeadIdList {
            get {
                return this.losingLeadIdListField;
            }
            set {
                this.losingLeadIdListField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LeadMergeStatusEnum status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class ResultMergeLeads {
        
        private MergeStatus mergeStatusField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MergeStatus mergeStatus {
            get {
                return this.mergeStatusField;
            }
            set {
                this.mergeStatusField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class SuccessMergeLeads {
        
        private ResultMergeLeads resultField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ResultMergeLeads result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class ParamsMergeLeads {
        
        private Attribute[] winningLeadKeyListField;
        
        private Attribute[][] losingLeadKeyListsField;
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItemAttribute("attribute", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public Attribute[] winningLeadKeyList {
            get {
                return this.winningLeadKeyListField;
            }
            set {
                this.winningLeadKeyListField = value;
            }
        }
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItemAttribute("attribute", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false, NestingLevel=1)]
        [XmlArrayItemAttribute("keyList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false, NestingLevel=0)]
        public Attribute[][] losingLeadKeyLists {
            get {
                return this.losingLeadKeyListsField;
            }
            set {
                this.losingLeadKeyListsField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class Attribute {
        
        private string attrNameField;
        
        private string attrTypeField;
        
        private string attrValueField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string attrName {
            get {
                return this.attrNameField;
            }
            set {
                this.attrNameField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string attrType {
            get {
                return this.attrTypeField;
            }
            set {
                this.attrTypeField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string attrValue {
            get {
                return this.attrValueField;
            }
            set {
                this.attrValueField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class ResultGetCustomObjects {
        
        private string objTypeNameField;
        
        private int returnCountField;
        
        private int remainingCountField;
        
        private string newStreamPositionField;
        
        private CustomObj[] customObjListField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string objTypeName {
            get {
                return this.objTypeNameField;
            }
            set {
                this.objTypeNameField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int returnCount {
            get {
                return this.returnCountField;
            }
            set {
                this.returnCountField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int remainingCount {
            get {
                return this.remainingCountField;
            }
            set {
                this.remainingCountField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string newStreamPosition {
            get {
                return this.newStreamPositionField;
            }
            set {
                this.newStreamPositionField = value;
            }
        }
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        [XmlArrayItemAttribute("customObj", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public CustomObj[] customObjList {
            get {
                return this.customObjListField;
            }
            set {
                this.customObjListField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public partial class CustomObj {
        
        private Attribute[] customObjKeyListField;
        
        private Attribute[] customObjAttributeListField;
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        [XmlArrayItemAttribute("attribute", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public Attribute[] customObjKeyList {
            get {
                return this.customObjKeyListField;
            }
            set {
                this.customObjKeyListField = value;
            }
        }
        
        [XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        [XmlArrayItemAttribute("attribute", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public Attribute[] customObjAttributeList {
            get {
                return this.customObjAttributeListField;
            }
            set {
                this.customObjAttributeListField = value;
            }
        }
    }
}

#pragma warning restore 1591
