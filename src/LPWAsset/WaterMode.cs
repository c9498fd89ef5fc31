using System;
using UnityEngine;

namespace LPWAsset
{
	/// <summary> Water rendering mode. </summary>
	[System.Flags]
	public enum WaterMode
	{
		/// <summary> The Simple mode. </summary>
		Simple = 0,
		/// <summary> The Reflective mode. </summary>
		Reflective = 1,
		/// <summary> The Refractive mode. </summary>
		Refractive = 2,
	}
}
