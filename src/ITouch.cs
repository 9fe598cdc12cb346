/*
 * Handlers for touches and buttons on screen elements. Two of them take a level number: TouchLevel
 * and TouchAvatar.
 */
using UnityEngine;

public interface ITouch
{
	void TouchLevel(int level);
	void TouchSettings();
	void TouchFacebook();
	void TouchXCoins();
	void ButtonDailyEvent();
	void ButtonUnfoundHiddenTreasure();
	void ButtonFoundHiddenTreasure();
	void TouchAdd();
	void TouchNoAds();
    void TouchAvatar(int level);
    void ButtonGemAdd();
    void TouchOther();
    void TouchMap();
}
