using Assets.Scripts.Game;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Names one prefab: an object type, optionally narrowed by colour and by world location. It
    /// compares by value, so a newly built identifier finds the entry stored under equal values.
    /// A missing colour is ColorEnum.Undefined and a missing location is null.
    /// </summary>
    public class ResourceIdentifier
    {
        #region Constructors

        public ResourceIdentifier(ObjectTypeEnum gameObjectType)
            : this(gameObjectType, ColorEnum.Undefined, null)
        {
        }

        public ResourceIdentifier(ObjectTypeEnum gameObjectType, ColorEnum color)
            : this(gameObjectType, color, null)
        {
        }

        public ResourceIdentifier(ObjectTypeEnum gameObjectType, WorldLocationType? locationType)
            : this(gameObjectType, ColorEnum.Undefined, locationType)
        {
        }

        public ResourceIdentifier(ObjectTypeEnum gameObjectType, ColorEnum color, WorldLocationType? locationType)
        {
            GameObjectType = gameObjectType;
            Color = color;
            LocationType = locationType;
        }

        #endregion

        #region Properties

        public ObjectTypeEnum GameObjectType { get; private set; }

        public ColorEnum Color { get; private set; }

        public WorldLocationType? LocationType { get; private set; }

        #endregion

        #region Equality

        public override bool Equals(object obj)
        {
            var other = obj as ResourceIdentifier;
            if (other == null)
            {
                return false;
            }
            return GameObjectType == other.GameObjectType
                   && Color == other.Color
                   && LocationType == other.LocationType;
        }

        public override int GetHashCode()
        {
            int hash = (int)GameObjectType;
            hash = (hash * 397) ^ (int)Color;
            hash = (hash * 397) ^ (LocationType.HasValue ? (int)LocationType.Value : -2);
            return hash;
        }

        #endregion
    }
}
