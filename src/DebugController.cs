using HyperCasual;
using UnityEngine;

public class DebugController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
            SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.Game);
        if (Input.GetKeyDown(KeyCode.X))
            SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.Title);
    }
}
