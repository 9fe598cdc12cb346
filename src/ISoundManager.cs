/*
 * Sound manager for game objects of type T; DestroyInstance is its only declared member.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;


public interface ISoundManager<T> where T : BaseGameObject
{
    void DestroyInstance();
}
