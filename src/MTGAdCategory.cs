/*
 * Plain value structs describe ad requests by unit id, along with the category and template enums
 * they use. As structs they are copied on assignment, so a change to a copy never reaches the
 * original, though a copied supportedTemplate array is still shared.
 */
using UnityEngine;

public struct MTGInterActiveInfo
{
    public string adUnitId;
}

public struct MTGNativeInfo
{
    public string adUnitId;
    public string fb_placement_id;
    public bool autoCacheImage;
    public MTGAdCategory adCategory;
    public MTGTemplate[] supportedTemplate;
}

public struct MTGInterstitialInfo
{
    public string adUnitId;
    public MTGAdCategory adCategory;
}

public struct MTGInterstitialVideoInfo
{
    public string adUnitId;

}

public struct MTGOfferWallInfo
{
    public string adUnitId;
    public string userId;
    public MTGOfferWallAlertTips alertTips;
    public MTGAdCategory adCategory;
}

public struct MTGOfferWallAlertTips
{
    public string leftButtonTitle;
    public string rightButtonTitle;
    public string alertContent;
}

/// <summary>
/// Serializable, so Unity can store template lists in inspector fields; each entry pairs a template
/// type with adsNum.
/// </summary>
[System.Serializable]
public struct MTGTemplate
{
    public MTGAdTemplateType templateType;
    public int adsNum;
}

[System.Serializable]
public enum MTGAdCategory
{
	MTGAD_CATEGORY_ALL = 0,
	MTGAD_CATEGORY_GAME = 1,
	MTGAD_CATEGORY_APP = 2,
}

public enum MTGAdTemplateType
{
    MTGAD_TEMPLATE_BIG_IMAGE = 2,
    MTGAD_TEMPLATE_ONLY_ICON = 3,
}
