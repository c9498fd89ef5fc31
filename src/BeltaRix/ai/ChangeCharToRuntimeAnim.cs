/*
 * AI state-machine identifiers for transitions and states, each with a zero-valued null member.
 */
using UnityEngine;

namespace BeltaRix.ai
{
    public enum Transition
    {
        NullTransition = 0,
        START_GAME,
    }

    public enum StateID
    {
        NullStateID = 0,
        InitStateID,
        WalkStateID,
        AttackStateID,
        DeadStateID,
    }
}
