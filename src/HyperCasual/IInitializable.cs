/*
 * Contract for objects set up by Init and queried through IsInitialized.
 */
namespace HyperCasual
{
    public interface IInitializable
    {
        void Init();

        bool IsInitialized { get; }
    }
}
