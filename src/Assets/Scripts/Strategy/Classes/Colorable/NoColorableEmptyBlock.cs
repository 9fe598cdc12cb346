/*
 * For empty blocks, which take no color: GetColor always returns Undefined, SetColor ignores its
 * argument, and the constructor keeps the object but not the block info.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Strategy.Classes.Colorable
{
    class NoColorableEmptyBlock<T> : IColorable<T>
        where T : BaseGameObject
    {
        private readonly T _baseObject;

        public NoColorableEmptyBlock(T baseObject, EmptyBlockInfo initInfo)
        {
            _baseObject = baseObject;
        }

        public ColorEnum GetColor()
        {
            return ColorEnum.Undefined;
        }

        public void SetColor(ColorEnum color)
        {
            return;
        }
    }
}
