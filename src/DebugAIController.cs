using UnityEngine;

public class DebugAIController : ISnowBallInput
{
    void Start()
    {
        Direction = Vector3.one * 0.05f;
    }
    // Update is called once per frame
    void Update()
    {
        Direction = Quaternion.Euler(0,1f,0) * Direction;
    }
}
