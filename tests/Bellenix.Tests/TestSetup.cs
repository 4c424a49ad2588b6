using System.IO;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestFolder
{
    /// <summary>A new empty working folder for one test.</summary>
    public static string Make()
    {
        string dir = Path.Combine(Path.GetTempPath(), "bellenix-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }
}
