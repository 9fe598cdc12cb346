/*
 * Immutable pair of a collect item type and an amount, both set once in the constructor.
 */
namespace Assets.Scripts.GameData
{
    public class CollectData
    {
        public readonly CollectItemType ItemType;
        public readonly int Amount;

        public CollectData(CollectItemType itemType, int amount)
        {
            ItemType = itemType;
            Amount = amount;
        }
    }
}
