/*
 * Exposes a read-only score together with a settable object type.
 */
using Assets.Scripts.Shared;


public interface IScorable {

    int Score { get; }

    ObjectTypeEnum ObjectType { get; set; }
}
