/*
 * Checks the generated SOAP proxy: the default URL of the service, and an `XmlSerializer` round
 * trip of the merge-leads parameters with the proxy's root name and namespace.
 */
using System.IO;
using System.Xml.Serialization;
using Prism.LanviDor.com.marketo;
using ValvaRoenseClient.com.marketo;
using Xunit;

public class MarketoProxyTests
{
    [Fact]
    public void ProxyUrlComesFromLocalEndpointSetting()
    {
        using (var service = new MktMktowsApiService())
        {
            // The service's default URL is a loopback address.
            Assert.Equal("http://127.0.0.1/soap/mktows/2_0", service.Url);
        }
    }

    [Fact]
    public void MergeLeadsRequestRoundTripsAsSoapBodyElement()
    {
        var request = new ParamsMergeLeads
        {
            winningLeadKeyList = new[] { new Attribute { attrName = "IDNUM", attrValue = "10" } },
            losingLeadKeyLists = new[] { new[] { new Attribute { attrName = "IDNUM", attrValue = "11" } } }
        };
        // The proxy sends the parameter as a bare literal element in the mktows namespace.
        var serializer = new XmlSerializer(typeof(ParamsMergeLeads), new XmlRootAttribute("paramsMergeLeads") { Namespace = "http://www.marketo.com/mktows/" });
        var writer = new StringWriter();
        serializer.Serialize(writer, request);

        // The winning list is written under a `keyList` element, not under its property name.
        Assert.Contains("<keyList>", writer.ToString());
        var back = (ParamsMergeLeads)serializer.Deserialize(new StringReader(writer.ToString()));
        Assert.Equal("10", back.winningLeadKeyList[0].attrValue);
        // The nested losing list of lists comes back with its inner value intact.
        Assert.Equal("11", back.losingLeadKeyLists[0][0].attrValue);
    }
}
