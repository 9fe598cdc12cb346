/*
 * Builds a per-object behaviour configuration for game objects and attaches it to the object.
 * SetConfiguration reads the object's type from its resource identifier and passes it to one
 * factory method. Each factory starts from a lazily cached default template, which it clones and
 * then binds movement and power-up hint strategies to the object. The factory then overrides the
 * strategies that type needs. SetConfigurationAndAddedParameters then stamps the type onto the
 * configuration and its scoring and grouping parts, and stores the result on the object, so the
 * factory must always run before it.
 */
using System;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Classes;
using Assets.Scripts.Strategy.Classes.Colorable;
using Assets.Scripts.Strategy.Classes.Movable;
using Assets.Scripts.Strategy.Classes.PowerUpHint;
using Assets.Scripts.Strategy.Classes.Scorable;
using Assets.Scripts.Strategy.Classes.Textable;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Configuration
{
    /// <summary>
    /// Chooses and assembles the strategy set (movement, colour, score, text, grouping, power-up
    /// hint) for each object it is given; it assumes T derives from BaseGameObject so the result
    /// can be stored as a base-typed configuration.
    /// </summary>
    class Configurator<T> : IConfigurator<T> where T : BaseGameObject
    {
        private readonly IObjectStorage<T> _objectStorage;
        /// <summary>
        /// Lazily built default template shared by all calls on this instance; each call works on
        /// what Clone returns rather than assigning into this field directly.
        /// </summary>
        private IStrategyConfiguration<T> _defaultConfiguration;
        
        public Configurator(IObjectStorage<T> objectStorage)
        {
            _objectStorage = objectStorage;
            InitSplashScreensDictionary();
        }

        private void InitSplashScreensDictionary()
        {}

        /// <summary>
        /// Returns the starting configuration for any factory below: the cached template (built
        /// once, on the first call) cloned, with Movable and PowerUpHint bound to baseObject. Those
        /// two take the object in their constructors, so they are set per call rather than held in
        /// the shared template. Every factory in this class later replaces Movable, so
        /// SimpleMovable does not survive into a configuration returned by SetConfiguration.
        /// </summary>
        private IStrategyConfiguration<T> GetDefaultConfiguration(T baseObject)
        {
            // The template is built only when the field is still null, so later calls reuse the
            // same instance as the source of Clone.
            if (_defaultConfiguration == null)
            {
                _defaultConfiguration = new StrategyConfiguration<T>(
                    new NoTunable(), 
                    new NoTextable(),
                    new NoScorable(),
                    new NoColorable<T>(),
                    new NoObjectGroupable(),
                    null);
            }
            // Assignments below go to the clone, leaving the cached template's own Movable and
            // PowerUpHint untouched by this call.
            var result = _defaultConfiguration.Clone();
            result.Movable = new SimpleMovable(baseObject);
            result.PowerUpHint = new PowerUpHint(baseObject);
            return result;
        }

        /// <summary>
        /// Entry point: maps the object's type to a factory, then hands the result to
        /// SetConfigurationAndAddedParameters. For example, GemRed falls into the gem group of
        /// cases, so GetConfigurationGem gives ColorableGem, the Gem group, ScorableBase and
        /// OriginalMovable, and the object type GemRed is then written onto the configuration, its
        /// Scorable and its Groupable. initInfo is only read for EmptyBlock.
        /// </summary>
        public void SetConfiguration(T baseObject, ResourceIdentifier resourceIdentifier, object initInfo)
        {
            IStrategyConfiguration<T> configuration;
            // The switch uses only GameObjectType from the identifier; nothing else from
            // resourceIdentifier affects the choice.
            var objectType = resourceIdentifier.GameObjectType;
            switch (objectType)
            {
                case ObjectTypeEnum.GemBlue:
                case ObjectTypeEnum.GemGreen:
                case ObjectTypeEnum.GemPurple:
                case ObjectTypeEnum.GemRed:
                case ObjectTypeEnum.GemYellow:
                    configuration = GetConfigurationGem(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.Egg:
                    configuration = GetConfigurationEgg(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.Dragonling:
                    configuration = GetConfigurationDragonling(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.Dragon:
                case ObjectTypeEnum.Boss:
                    configuration = GetConfigurationDragon(baseObject, objectType);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.PrisonDoor:
                    configuration = GetConfigurationPrisonDoor(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.Prisoner:
                    configuration = GetConfigurationPrisoner(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.EmptyBlock:
                    // The as cast yields null when initInfo is not an EmptyBlockInfo, and that
                    // null is passed on unchanged to the empty-block colour strategy.
                    configuration = GetConfigurationEmptyBlock(baseObject, initInfo as EmptyBlockInfo);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.EmptyCell:
                    configuration = GetConfigurationEmptyCell(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.ObstacleDigging:
                    configuration = GetConfigurationObstacleDigging(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.PowerUpArrow:
                case ObjectTypeEnum.PowerUpPrism:
                case ObjectTypeEnum.PowerUpBomb:
                    configuration = GetConfigurationPowerUp(baseObject, objectType);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.ScoreText:
                    configuration = GetConfigurationScoreText(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.ObjectiveBonus:
                    configuration = GetConfigurationObjectiveBonus(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.MatchBonusText:
                    configuration = GetConfigurationMatchBonusText(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.Slime:
                    configuration = GetConfigurationSlime(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.CapturedDragonling:
                    configuration = GetConfigurationCapturedDragonling(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.LeapingDragon:
                    configuration = GetConfigurationLeapingDragon(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.MotherDragonling:
                    configuration = GetConfigurationMotherDragonling(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.LostDragonling:
                    configuration = GetConfigurationLostDragonling(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.Fire:
                    configuration = GetConfigurationFire(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.Volcano:
                    configuration = GetConfigurationVolcano(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.Emitter:
                    configuration = GetConfigurationEmitter(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                case ObjectTypeEnum.MovingObstacle:
                    configuration = GetConfigurationMovingObstacle(baseObject);
                    SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                    break;
                default:
                    // Types without their own case are matched by the start of their enum name, so
                    // a new enum member whose name begins with one of these two prefixes is routed
                    // here without adding a case.
                    var objectTypeName = objectType.ToString();
                    if (objectTypeName.StartsWith("CFXM3") || objectTypeName.StartsWith("Effect"))
                    {
                        configuration = GetConfigurationFlashObjectRich(baseObject, objectType);
                        SetConfigurationAndAddedParameters(baseObject, configuration, objectType);
                        break;
                    }
                    // Reached only when no case or prefix matched: an error is logged and no
                    // configuration is assigned, so the object keeps whatever Configuration it
                    // already had.
                    DebugLogger.LogError("In Configurator is installed Default Strategy Pattern Implementation");
                    break;
            }
        }

        /// <summary>
        /// Power-ups share group, movement and base scoring. Colour depends on the kind: a prism
        /// gets NoColorable, while arrow and bomb get ColorableBase bound to the object.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationPowerUp(T baseObject, ObjectTypeEnum objectType)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable {ObjectGroup = ObjectGroupEnum.PowerUps};
            result.Movable = new OriginalMovable(baseObject);
            result.Scorable = new ScorableBase();
            if (objectType == ObjectTypeEnum.PowerUpPrism)
            {
                result.Colorable = new NoColorable<T>();
            }
            else
            {
                result.Colorable = new ColorableBase<T>(baseObject);
            }
            return result;
        }

        /// <summary>
        /// Digging obstacles score through ScorableDirt and also change the object's own Speed to
        /// GameConstants.SpeedDigging. That is a side effect on baseObject, not on the
        /// configuration, and it happens before the configuration is attached.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationObstacleDigging(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable {ObjectGroup = ObjectGroupEnum.Obstacle};
            result.Movable = new OriginalMovable(baseObject);
            result.Scorable = new ScorableDirt(baseObject);
            baseObject.Speed = GameConstants.SpeedDigging;
            return result;
        }

        /// <summary>
        /// Moving obstacles form their own group and use a dedicated scoring strategy bound to the
        /// object.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationMovingObstacle(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.MovingObstacle };
            result.Movable = new OriginalMovable(baseObject);
            result.Scorable = new ScorableMovingObstacle(baseObject);
            return result;
        }

        /// <summary>
        /// Fire is grouped with ordinary obstacles but scores through ScorableFire.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationFire(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.Obstacle };
            result.Movable = new OriginalMovable(baseObject);
            result.Scorable = new ScorableFire(baseObject);
            return result;
        }

        /// <summary>
        /// Volcano is grouped as an obstacle and is given NoScorable explicitly, whatever the
        /// cloned template held.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationVolcano(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.Obstacle };
            result.Movable = new OriginalMovable(baseObject);
            result.Scorable = new NoScorable();
            return result;
        }

        /// <summary>
        /// Emitters set only group and movement; Scorable, Colorable and Textable stay as the clone
        /// returned them.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationEmitter(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.Emitter };
            result.Movable = new OriginalMovable(baseObject);
            return result;
        }

        /// <summary>
        /// Slime gets base scoring, its own group and original movement, with no colour or text
        /// strategy of its own.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationSlime(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Scorable = new ScorableBase();
            result.Groupable = new ObjectGroupable {ObjectGroup = ObjectGroupEnum.Slime};
            result.Movable = new OriginalMovable(baseObject);
            return result;
        }

        /// <summary>
        /// Floating score text reads and writes a TextMesh on the object itself, not in a child,
        /// and uses its own colour and movement strategies. Groupable is not set here, so it stays
        /// as cloned.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationScoreText(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Textable = new Textable(baseObject.GetComponent<TextMesh>());
            result.Colorable = new ColorableScoreText<T>(baseObject);
            result.Movable = new ScoreTextMovable(baseObject);
            return result;
        }

        /// <summary>
        /// The label must sit on a direct child named "Bonus"; Transform.FindChild returns null
        /// when there is none, and reading .gameObject on that null throws a NullReferenceException
        /// before any strategy is set.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationObjectiveBonus(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            var nguiTextComponent = baseObject.transform.FindChild("Bonus").gameObject.GetComponent<UILabel>();
            result.Textable = new TextableLabel(nguiTextComponent);
            result.Movable = new ObjectiveBonusMovable(baseObject);
            return result;
        }

        /// <summary>
        /// Unlike the objective bonus, the label here is the first UILabel found on the object or
        /// any descendant, and movement reuses ObjectiveBonusMovable.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationMatchBonusText(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Textable = new TextableLabel(baseObject.GetComponentInChildren<UILabel>());
            result.Movable = new ObjectiveBonusMovable(baseObject);
            return result;
        }

        /// <summary>
        /// Empty blocks are obstacles whose colour strategy receives the init data passed to
        /// SetConfiguration; that data is null when the caller passed something other than an
        /// EmptyBlockInfo.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationEmptyBlock(T baseObject, EmptyBlockInfo initInfo)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.Obstacle };
            result.Movable = new OriginalMovable(baseObject);
            result.Colorable = new NoColorableEmptyBlock<T>(baseObject, initInfo);
            return result;
        }

        /// <summary>
        /// Empty cells use the ObstacleMoveThrough group rather than Obstacle, which is their only
        /// difference from a plain obstacle set-up here.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationEmptyCell(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.ObstacleMoveThrough };
            result.Movable = new OriginalMovable(baseObject);
            return result;
        }

        /// <summary>
        /// Handles every type routed by the name-prefix test. All of them get particle colouring
        /// and the Gem group. Only EffectPowerUpPrismExplosion gets a special movement strategy and
        /// a fixed Speed written directly onto the object; every other effect uses original
        /// movement and keeps its current Speed.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationFlashObjectRich(T baseObject, ObjectTypeEnum objectType)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Colorable = new ColorableParticle<T>(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.Gem };

            switch (objectType)
            {
                case ObjectTypeEnum.EffectPowerUpPrismExplosion:
                    result.Movable = new PrismEffectMovable(baseObject);
                    baseObject.Speed = 5f;
                    break;
                default:
                    result.Movable = new OriginalMovable(baseObject);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Dragon and Boss share group, movement and a child UILabel for text. A Dragon gets
        /// dragon-specific colour and scoring, while a Boss falls back to ColorableBase and
        /// ScorableBase.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationDragon(T baseObject, ObjectTypeEnum objectType)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.Dragon };
            if (objectType == ObjectTypeEnum.Dragon)
            {
                result.Colorable = new ColorableDragon<T>(baseObject);
                result.Scorable = new ScorableDragon(baseObject);
            }
            else
            {
                result.Colorable = new ColorableBase<T>(baseObject);
                result.Scorable = new ScorableBase();
            }
            result.Movable = new OriginalMovable(baseObject);

            // GetComponentInChildren searches the object itself and then its descendants,
            // returning the first UILabel found, or null if none exists; the same lookup is used
            // by the other labelled types below.
            var nguiTextComponent = baseObject.GetComponentInChildren<UILabel>();
            result.Textable = new TextableLabel(nguiTextComponent);
            return result;
        }

        /// <summary>
        /// Prison doors combine base colour, base scoring, original movement and a child label.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationPrisonDoor(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.PrisonDoor };
            result.Colorable = new ColorableBase<T>(baseObject);
            result.Scorable = new ScorableBase();
            result.Movable = new OriginalMovable(baseObject);

            var nguiTextComponent = baseObject.GetComponentInChildren<UILabel>();
            result.Textable = new TextableLabel(nguiTextComponent);
            return result;
        }

        /// <summary>
        /// Prisoners use the same strategy mix as prison doors and differ only in group.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationPrisoner(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.Prisoner };
            result.Movable = new OriginalMovable(baseObject);
            result.Scorable = new ScorableBase();
            result.Colorable = new ColorableBase<T>(baseObject);

            var nguiTextComponent = baseObject.GetComponentInChildren<UILabel>();
            result.Textable = new TextableLabel(nguiTextComponent);
            return result;
        }

        /// <summary>
        /// Gems combine gem-specific colouring with base scoring and the Gem group; the effect
        /// types set up in GetConfigurationFlashObjectRich share that group.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationGem(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Colorable = new ColorableGem<T>(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.Gem };
            result.Scorable = new ScorableBase();            
            result.Movable = new OriginalMovable(baseObject);
            return result;
        }

        /// <summary>
        /// Eggs are set to NoColorable explicitly and have no text strategy.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationEgg(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.Egg };
            result.Movable = new OriginalMovable(baseObject);
            result.Scorable = new ScorableBase();
            result.Colorable = new NoColorable<T>();
            return result;
        }

        /// <summary>
        /// Dragonlings are the only type here that uses ColorableDragonling, and they also carry a
        /// child label for text.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationDragonling(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.Dragonling };
            result.Movable = new OriginalMovable(baseObject);
            result.Scorable = new ScorableBase();
            result.Colorable = new ColorableDragonling<T>(baseObject);
            var nguiTextComponent = baseObject.GetComponentInChildren<UILabel>();
            result.Textable = new TextableLabel(nguiTextComponent);
            return result;
        }

        /// <summary>
        /// Captured dragonlings have no text strategy, unlike plain and lost dragonlings.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationCapturedDragonling(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.CapturedDragonling };
            result.Colorable = new ColorableBase<T>(baseObject);
            result.Scorable = new ScorableBase();
            result.Movable = new OriginalMovable(baseObject);
            return result;
        }

        /// <summary>
        /// Leaping dragons use base colour and scoring together with a child label.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationLeapingDragon(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.LeapingDragon };
            result.Colorable = new ColorableBase<T>(baseObject);
            result.Scorable = new ScorableBase();
            result.Movable = new OriginalMovable(baseObject);
            var nguiTextComponent = baseObject.GetComponentInChildren<UILabel>();
            result.Textable = new TextableLabel(nguiTextComponent);
            return result;
        }

        /// <summary>
        /// Mother dragonlings have the same mix as captured dragonlings apart from the group.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationMotherDragonling(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.MotherDragonling };
            result.Colorable = new ColorableBase<T>(baseObject);
            result.Scorable = new ScorableBase();
            result.Movable = new OriginalMovable(baseObject);
            return result;
        }

        /// <summary>
        /// Lost dragonlings use base scoring and colour with a child label; the order of
        /// assignments here has no effect because each sets a different property.
        /// </summary>
        private IStrategyConfiguration<T> GetConfigurationLostDragonling(T baseObject)
        {
            var result = GetDefaultConfiguration(baseObject);
            result.Groupable = new ObjectGroupable { ObjectGroup = ObjectGroupEnum.LostDragonling };
            result.Movable = new OriginalMovable(baseObject);
            var nguiTextComponent = baseObject.GetComponentInChildren<UILabel>();
            result.Textable = new TextableLabel(nguiTextComponent);
            result.Scorable = new ScorableBase();
            result.Colorable = new ColorableBase<T>(baseObject);
            return result;
        }

        /// <summary>
        /// Final step for every matched type: it records the type in three places and then
        /// publishes the configuration on the object. Scorable and Groupable are dereferenced
        /// without a null check, so whatever each factory leaves in them must be non-null.
        /// </summary>
        private void SetConfigurationAndAddedParameters(T baseObject, IStrategyConfiguration<T> configuration, ObjectTypeEnum objectType)
        {
            configuration.ObjectType = objectType;
            configuration.Scorable.ObjectType = objectType;
            configuration.Groupable.ObjectType = objectType;
            // An explicit cast from the generic configuration to the base-typed one, checked at
            // run time; assigning last means the object only sees a configuration whose type
            // fields are already filled.
            baseObject.Configuration = (IStrategyConfiguration<BaseGameObject>)configuration;
        }
    }
}
