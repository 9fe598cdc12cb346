/*
 * Plays a camera shake clip on the attached legacy Animation component whenever a bomb or arrow
 * explosion command raises its static event. Bombs and arrows each use their own clip.
 */
using UnityEngine;
using Assets.Scripts.Game.Commands.ConcreteCommands;

public class GameCameraController : MonoBehaviour
{
    const string BombShakeAnimationName = "Gems_Camera_anim";
    const string ArrowShakeAnimationName = "Gems_Camera_anim arrow";
    Animation _animation;
    Animator _animator;

    void Start()
    {
        CommandBombExplosionDestroy.BombExplosionEvent += PlayBombShakeAnimation;
        CommandArrowExplosionDestroy.ArrowExplosionEvent += PlayArrowShakeAnimation;
        _animation = GetComponent<Animation>();
    }

    void PlayArrowShakeAnimation()
    {
        // Does nothing when the object has no Animation component.
        if (_animation != null)
        {
            _animation.Play(ArrowShakeAnimationName);
        }
    }

    void PlayBombShakeAnimation()
    {
        if (_animation != null)
        {
            _animation.Play(BombShakeAnimationName);
        }
    }
}
