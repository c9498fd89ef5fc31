/*
 * Predicate telling whether a given event key is one this filter targets.
 */
namespace HyperCasual.Analytics.Adapters
{
    public interface EventKeyFilter
    {
        bool IsTargetEventKey(IEventKey eventKey);
    }
}
