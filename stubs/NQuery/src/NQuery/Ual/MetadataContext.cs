// Stand-in for NQuery (product fork): the metadata scope a UAL DataContext is built on.
namespace NQuery
{
    public class MetadataContext
    {
    }

    public class Scope
    {
        public DataContext DataContext { get; set; }
    }
}
