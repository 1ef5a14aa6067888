// Replacement of the Evereal plug-in: DownloadController imports the namespace and uses nothing.
// A namespace is seen from another assembly only through a type, hence this empty one.
namespace Evereal
{
    public class Unused { }
}
