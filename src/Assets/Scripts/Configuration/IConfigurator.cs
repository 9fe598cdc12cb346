/*
 * Applies configuration to a game object from its resource identifier and an untyped
 * initialization object.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Configuration
{
    public interface IConfigurator<T> where T : BaseGameObject
    {
        void SetConfiguration(T baseObject, ResourceIdentifier objectType, object initInfo);
    }
}
