using UnityEngine;

//========== 屏蔽 控制重力的方法===========
public class GravityController : MonoBehaviour { }
