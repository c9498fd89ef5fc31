/*
 * Compares the stored value with a passed one and decides whether to overwrite it.
 */
namespace HyperCasual.Storages
{
    public interface OverwriteChecker<T>
    {
        bool NeedOverwrite(T onStorage, T passed);
    }
}
