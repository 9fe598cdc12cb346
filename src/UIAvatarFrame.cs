/*
 * Avatar frame that, when clicked, opens PopupAvatar for the level passed to Init, unless another
 * popup is already on top.
 */
using Assets.Scripts.Achievements;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Map.Class;
using UnityEngine;

public class UIAvatarFrame : MonoBehaviour
{
    [SerializeField]
    private UIButton button;
    private int _level;
    private FramesType _type;

    /// <summary>
    /// Must be called before a click; otherwise the popup opens for level 0.
    /// </summary>
    public void Init(int level, FramesType type)
    {
        _level = level;
        _type = type;
    }

    void Start()
    {
        UIEventListener.Get(button.gameObject).onClick += OnClickButton;        
    }

    private void OnClickButton(GameObject go)
    {
        if (UIManager.Instance.GetTopPopup() != null)
        {
            return;
        }
        var avatarPopup =
                        UIManager.Instance
                            .CreateNewUIElement<PopupAvatar>(UIElementType.PopupAvatar, true, false);

        avatarPopup.Init(_level);   
    }

    private void OnDestyroy()
    {
        UIEventListener.Get(button.gameObject).onClick -= OnClickButton;
    }

    /// <summary>
    /// Removes this frame's own game object.
    /// </summary>
    public void OnAvatarDestroy()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }   
}
