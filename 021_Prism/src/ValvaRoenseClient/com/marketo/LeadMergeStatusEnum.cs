#pragma warning disable 1591

namespace ValvaRoenseClient.com.marketo {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;
    
    
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18034")]
    [XmlType(Namespace="http://www.marketo.com/mktows/")]
    public enum LeadMergeStatusEnum {
        
        MERGED,
        
        FAILED,
    }
}
