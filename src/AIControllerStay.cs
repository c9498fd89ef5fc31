/*
 * Holds the AI still by zeroing steering each frame, skipping decisions, shooting and fall checks.
 */
using UnityEngine;

public class AIControllerStay : AIControllerRandomWalk
{
    public override void Update()
    {
        input.Direction = Vector2.zero;
    }
}
