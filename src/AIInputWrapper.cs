/*
 * Input source for AI-driven characters. On start it finds the character on the same object,
 * builds the field layer mask the fall probes use, and installs a controller; each Update is then
 * forwarded to that controller, which steers by setting Direction.
 */
using UnityEngine;

public class AIInputWrapper : ISnowBallInput
{

    public new Vector3 Direction
    {
        get { return base.Direction; }
        set { base.Direction = value; }
    }


    public enum AiType
    {
        Random,
        Stay,
        RandomWalk,
        AttackPlayer,
    }


    private int layerMask;


    private AIControllerRandomWalk ai;

    private BallHolderController character;

    void Start()
    {
        character = GetComponent<BallHolderController>();
        layerMask = LayerMask.GetMask("FieldCollider");
        
        ChangeAI();
    }

    void Update()
    {
        ai.Update();
    }

    public void ChangeAI(AiType type = AiType.Random)
    {
        // Random is mapped to AttackPlayer, so the switch needs no case for it.
        if (type == AiType.Random)
        {
            type = AiType.AttackPlayer;
        }
        
        switch (type)
        {
            case AiType.AttackPlayer:
                ai = new AIControllerAttackPlayer();
                break;
            case AiType.Stay:
                ai = new AIControllerStay();
                break;
            case AiType.RandomWalk:
                ai = new AIControllerRandomWalk();
                break;
        }

        // Each call builds a fresh controller, so its timer starts at zero and the previous
        // controller's state is dropped.
        ai.Init(this, character, layerMask);
    }
}
