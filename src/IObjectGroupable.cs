/*
 * Exposes a settable object group and a settable object type.
 */
using Assets.Scripts.Shared;


public interface IObjectGroupable
{
    ObjectGroupEnum ObjectGroup
    {
        get;
        set;
    }

    ObjectTypeEnum ObjectType
    {
        get;
        set;
    }
}
