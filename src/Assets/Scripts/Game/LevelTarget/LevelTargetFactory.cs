/*
 * Creates the level-goal object that matches a LevelTargetEnum value.
 */
using Assets.Scripts.Game.LevelTarget.LevelTargets;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.LevelTarget
{
    public class LevelTargetFactory : UnitySingleton<LevelTargetFactory>
    {
        public LevelTargetFactory()
        {
        }

        /// <summary>
        /// Each listed goal type maps to its own BaseLevelTarget subclass. Any other value falls
        /// back to ScoreLevelTarget, so the result is never null. A fresh instance is returned on
        /// each call.
        /// </summary>
        public BaseLevelTarget CreateLevelTarget(LevelTargetEnum target)
        {
            switch (target)
            {
                case LevelTargetEnum.BossFight:
                    return new BossFightLevelTarget();
                case LevelTargetEnum.DefeatDragons:
                    return new DefeatDragonsLevelTarget();
                case LevelTargetEnum.Digging:
                    return new DiggingLevelTarget();
                case LevelTargetEnum.FeedDragonlings:
                    return new FeedDragonlingsLevelTarget();
                case LevelTargetEnum.FillBar:
                    return new FillBarLevelTarget();
                case LevelTargetEnum.HatchDragonlingEggs:
                    return new HatchDragonlingEggsLevelTarget();
                case LevelTargetEnum.Prison:
                    return new PrisonLevelTarget();
                case LevelTargetEnum.Score:
                    return new ScoreLevelTarget();
                case LevelTargetEnum.Collect:
                    return new CollectLevelTarget();
                case LevelTargetEnum.CapturedDragonling:
                    return new CapturedDragonlingsLevelTarget();
                case LevelTargetEnum.LostDragonlings:
                    return new LostDragonlingsLevelTarget();
                default:
                    return new ScoreLevelTarget();
            }            
        }
    }
}
