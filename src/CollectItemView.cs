/*
 * Shows one collect target in the UI: Initialize picks the icon from the item type and seeds the
 * remaining count, and later Amount writes refresh the label. When the count hits zero, a check
 * mark replaces the number.
 */
using System.Globalization;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameData;
using UnityEngine;

public class CollectItemView : MonoBehaviour
{
    private const string _targetScaleAnimation = "TargetScaleAnimation";

    [SerializeField]
    private UILabel _countLabel;
    [SerializeField]
    private UISprite _itemIcon;
    [SerializeField]
    private UISprite _checkSprite;

    private int _amount;
    private Animation _animation;

    void Start()
    {
        _animation = GetComponent<Animation>();
    }

    public int Amount
    {
        get
        {
            return _amount;
        }

        set
        {
            _amount = value;
            // Invariant formatting keeps the digits the same whatever the device culture.
            _countLabel.text = _amount.ToString(NumberFormatInfo.InvariantInfo);

            // Only an exact zero swaps the label for the check mark; a negative amount still shows
            // its number.
            if (_amount == 0)
            {
                _checkSprite.gameObject.SetActive(true);
                _countLabel.gameObject.SetActive(false);
            }
        }
    }

    public void PlayScaleAnimation()
    {
        // Start caches the component, so calls made before Start or on objects without an
        // Animation do nothing.
        if (_animation != null)
        {
            _animation.Play(_targetScaleAnimation);
        }
    }

    public bool IsCollected
    {
        get
        {
            // Unlike the check mark, negative counts also count as collected.
            return _amount <= 0;
        }
    }

    public void Initialize(CollectData collectItemData)
    {
        _itemIcon.spriteName = Strings.GetCollectItemIconName(collectItemData.ItemType);
        Amount = collectItemData.Amount;
    }
}
