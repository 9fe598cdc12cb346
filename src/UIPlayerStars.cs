/*
 * Shows LevelsStorage's star total in this object's label every frame, putting a comma before the
 * last three digits, so 12345 shows as 12,345.
 */
using Assets.Scripts.Progress.Levels;
using UnityEngine;

public class UIPlayerStars : MonoBehaviour
{
    private LevelsStorage _levels;
    private UILabel _label;

    private void Start()
    {
        _levels = LevelsStorage.Instance;
        _label = GetComponent<UILabel>();
    }

    private void Update()
    {
        if (_label != null)
        {
            var stars = _levels.Stars.ToString();
            _label.text = stars.Length > 3 ? stars.Substring(0, stars.Length - 3) + "," + stars.Substring(stars.Length - 3) : stars;
        }
    }
}
