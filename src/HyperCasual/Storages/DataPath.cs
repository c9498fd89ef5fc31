/*
 * Contract for anything that supplies a storage location as a Path string.
 */
namespace HyperCasual.Storages
{
    public interface DataPath
    {
        string Path { get; }
    }
}
