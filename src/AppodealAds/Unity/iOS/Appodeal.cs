/*
 * Declares two delegates: one for rewarded-video completion that carries an amount and a name, and
 * one that takes no parameters.
 */
using AppodealAds.Unity.Common;
using UnityEngine;
using AppodealAds.Unity.iOS;

namespace AppodealAds.Unity.iOS {
    delegate void AppodealRewardedVideoDidFinishDelegate (int amount, string name);
    delegate void AppodealNativeDelegate();

}
