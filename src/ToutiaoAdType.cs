/*
 * Ad formats are numbered implicitly from zero, so inserting a member renumbers every later one.
 */
using UnityEngine;

public enum ToutiaoAdType
{
    AD_TYPE_FULLSCREEN = 0,
    AD_TYPE_REWARD,
    AD_TYPE_BANNER,
    AD_TYPE_INTERACTION
}
