/*
 * Names of the places that ask for a rewarded video, used in the tracked event name.
 */
namespace BeltaRix
{
    public static class PromptReason
    {
        public const string HomePromptLife = "HomePromptLife";
    }
}
