// Stand-in for Google GData (Google.GData.Client): entry lists and entry links of Atom feeds.
using System.Collections.ObjectModel;

namespace Google.GData.Client
{
    public class AtomEntryCollection : Collection<AtomEntry>
    {
    }

    public class AtomUri
    {
        public AtomUri(string content)
        {
            Content = content;
        }

        public string Content { get; private set; }

        public override string ToString()
        {
            return Content;
        }
    }

    /// <summary>A link of an entry: its relation (Rel), media type and address.</summary>
    public class AtomLink
    {
        public AtomLink(string rel, string type, string href)
        {
            Rel = rel;
            Type = type;
            HRef = new AtomUri(href);
        }

        public string Rel { get; private set; }

        public string Type { get; private set; }

        public AtomUri HRef { get; private set; }
    }

    public class AtomLinkCollection : Collection<AtomLink>
    {
        /// <summary>The first link with the given relation and, when type is not null, the given media type; null if none.</summary>
        public AtomLink FindService(string service, string type)
        {
            foreach (AtomLink link in this)
                if (link.Rel == service && (type == null || link.Type == type))
                    return link;
            return null;
        }
    }
}
