/*
 * Gets and sets the color of a game object of type T.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;


public interface IColorable<T> where T: BaseGameObject
{
    ColorEnum GetColor();
    void SetColor(ColorEnum color);
}
