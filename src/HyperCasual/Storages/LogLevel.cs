/*
 * Storage logging levels, with Vorbose at 0 and Info at 1.
 */
namespace HyperCasual.Storages
{
    public enum LogLevel
    {
        Vorbose,
        Info
    }
}
