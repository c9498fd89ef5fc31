/*
 * Looks up a KeyValueStore for storage code by its string key.
 */
namespace HyperCasual.Storages
{
    public interface IKeyValueStoreRepository
    {
        KeyValueStore Get(string key);
    }
}
