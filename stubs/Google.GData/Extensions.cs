// Stand-in for Google GData (Google.GData.Extensions): contact e-mail and organization.
namespace Google.GData.Extensions
{
    public class EMail
    {
        public string Address { get; set; }
    }

    public class Organization
    {
        public string Name { get; set; }
    }
}
