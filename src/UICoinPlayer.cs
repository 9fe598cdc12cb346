/*
 * Shows the player's X-coin total in a `UILabel`, formatted with comma separators. When the device
 * is online and cross-promotion is active, a cross-promotion total of −1 leaves the label blank.
 * In that case a one-shot `XCoinsUpdated` handler fills it in later from `CrossPromoManager`;
 * otherwise the label shows the stored total straight away. Changes to the stored total always
 * rewrite the label through `XCoinsChanged`.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;
using Assets.UnityCrossPromo.Scripts.Manager;
using CrossPromoManagerData = Assets.UnityCrossPromo.Scripts.Manager.CrossPromoManagerData;
using UnityEngine;

public class UICoinPlayer : HelperSubscribe
{
    private UserStorage _instanceUser;
    private UILabel _label;

    public override void Init()
    {
        _instanceUser = UserStorage.Instance;
        _label = GetComponent<UILabel>();

        if (Application.internetReachability != NetworkReachability.NotReachable && CrossPromoManager.Instance.IsCrossPromoActive)
        {
            var value = CrossPromoManager.Instance.GetXcoinsTotalValue();
            if (value == -1)
            {
                _label.text = string.Empty;
                CrossPromoManager.Instance.XCoinsUpdated += OnXCoinsGot;
                return;
            }
        }

        CoinChange();
    }

    /// <summary>
    /// Removes itself first, so only the first update writes the cross-promotion total.
    /// </summary>
    private void OnXCoinsGot(object sender, CrossPromoManagerData.XCoinsHandler.UCP_EventArgsGeneric<int> ucpEventArgsGeneric)
    {
        CrossPromoManager.Instance.XCoinsUpdated -= OnXCoinsGot;
        _label.text = Helper.ToCommaString(CrossPromoManager.Instance.GetXcoinsTotalValue());
    }

    public override void Subscribe()
    {
        _instanceUser.XCoinsChanged += CoinChange;
    }

    public override void Unsubscribe()
    {
        _instanceUser.XCoinsChanged -= CoinChange;
    }

    private void CoinChange()
    {
        // Writes the stored total, replacing any value shown from cross-promotion.
        _label.text = Helper.ToCommaString(_instanceUser.XCoins.TotalValue);
    }
}
