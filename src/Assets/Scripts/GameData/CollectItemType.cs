/*
 * Enumerates collectible item kinds: five colours, then bomb, arrow and rainbow.
 */
using UnityEngine;

namespace Assets.Scripts.GameData
{
    public enum CollectItemType
    {
        Red = 0,
        Green,
        Blue,
        Yellow,
        Purple,
        Bomb,
        Arrow,
        Rainbow
    }
}
