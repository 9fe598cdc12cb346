/*
 * Base obstacle at a fixed depth of -2 that is not tracked, plus the data for empty blocks. For
 * EmptyBlock objects the visible flag is only recorded and never passed to the base setter.
 * EmptyBlockInfo pairs a world location type with a texture name.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using UnityEngine;

public class EmptyBlockInfo
{
    public EmptyBlockInfo(WorldLocationType locationType, string texture)
    {
        LocationType = locationType;
        Texture = texture;
    }

    public WorldLocationType LocationType { get; set; }

    public string Texture { get; set; }
}

public class Obstacle : BaseGameObject
{
    private float _fixedZPosition = -2f;
    #region Public Properties

    public override float FixedZPosition
    {
        get
        {
            return _fixedZPosition;
        }
        set
        {
            // Depth changes of 0.1 or less are ignored; when applied, only z is rewritten.
            if (Mathf.Abs(_fixedZPosition - value) > 0.1f)
            {
                _fixedZPosition = value;
                var oldPosition = transform.position;
                transform.position = new Vector3(oldPosition.x, oldPosition.y, _fixedZPosition);
            }
        }
    }

    public override bool Visible
    {
        get
        {
            return _Visible;
        }
        set
        {
            // EmptyBlock pieces keep their visible flag without any of the base setter's effects.
            if (ObjectType == ObjectTypeEnum.EmptyBlock)
            {
                _Visible = value;
            }
            else
            {
                base.Visible = value;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        FixedZPosition = _fixedZPosition;
        IsObstacle = true;
        IsTracked = false;
    }

    public override void Initialize(object info)
    {

    }

    #endregion
}
