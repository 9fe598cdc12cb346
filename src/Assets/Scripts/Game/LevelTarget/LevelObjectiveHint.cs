/*
 * Shows a one-time floating hint with the number of objectives left once a level is close to done.
 * InitObjectiveHint records the target total and subscribes to the supervisor's UpdateChanged and
 * the level target's OnTargetReached. The progress checks store a count in _count when the 90
 * percent threshold is crossed. On the next UpdateChanged, AddMatchBonusText starts a coroutine
 * that spawns a MatchBonusText with that count and then unsubscribes. isShowHint suppresses the
 * hint once it has been shown or the target is reached.
 */
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.LevelTarget
{
    /// <summary>
    /// Проверяет остаток целей уровня для показа подсказки, указывающей конечную цель уровня
    /// </summary>
    public class LevelObjectiveHint : UnitySingleton<LevelObjectiveHint>
    {
        /// <summary>
        /// Threshold in percent: the hint becomes due at this share of the target.
        /// </summary>
        private int percent = 90;
        private int _count = 0;
        private LevelData _data;
        private bool isShowHint;

        public int TargetObjectiveHint { get; private set; }
        public bool isObjectiveLevel { get; private set; }

        public void InitObjectiveHint(LevelData data)
        {
            CellSuperVisor.CellSuperVisor.Instance.LevelTarget.OnTargetReached += OnTargetReached;
            CellSuperVisor.CellSuperVisor.Instance.UpdateChanged += AddMatchBonusText;
            _data = data;
            _count = 0;
            isObjectiveLevel = false;
            // BossFight returns before setting a target, so TargetObjectiveHint and isShowHint
            // keep their earlier values, and types not listed leave them unchanged too. For dragon
            // goals, a target of 1 or less marks the hint as already shown.
            switch (data.LevelType)
            {
                case LevelTargetEnum.Collect:
                    InitObjectiveHintCollect(data);
                    isShowHint = false;
                    break;
                case LevelTargetEnum.BossFight:
                    return;
                case LevelTargetEnum.DefeatDragons:
                case LevelTargetEnum.Digging:
                case LevelTargetEnum.FeedDragonlings:
                case LevelTargetEnum.HatchDragonlingEggs:
                case LevelTargetEnum.Prison:
                case LevelTargetEnum.CapturedDragonling:
                case LevelTargetEnum.LostDragonlings:
                    TargetObjectiveHint = data.TargetLevel;
                    isShowHint = TargetObjectiveHint <= 1;
                    break;
            }
        }

        private void InitObjectiveHintCollect(LevelData data)
        {
            var isBonus = false;
            var isBoxOrItem = false;
            TargetObjectiveHint = 0;

            foreach (var collectData in data.CollectItems)
            {
                TargetObjectiveHint += collectData.Amount;
                switch (collectData.ItemType)
                {
                    case GameData.CollectItemType.Bomb:
                    case GameData.CollectItemType.Arrow:
                    case GameData.CollectItemType.Rainbow:
                        if(!isBonus)
                            isBonus = true;
                        break;
                    default:
                        if (!isBoxOrItem)
                            isBoxOrItem = true;
                        break;
                }

                // True only when the items are all bonuses (bomb, arrow, rainbow) or all other
                // items; for example Bomb plus Arrow gives true, and Bomb plus a box gives false.
                // With no items the loop never runs and the value stays false.
                isObjectiveLevel = isBoxOrItem != isBonus;
            }
        }

        public void IsNeedShowObjectiveHintDragon(int currentDragonlingsAmount)
        {
            // Integer math: a target of 10 gives 9, so at 9 dragonlings _count becomes 1
            // remaining.
            var hintAmount = TargetObjectiveHint * percent / 100;

            if (currentDragonlingsAmount >= hintAmount && !isShowHint)
            {
                _count = TargetObjectiveHint - currentDragonlingsAmount;
            }
        }

        public void IsNeedShowObjectiveHintCollect(System.Collections.Generic.Dictionary<ObjectTypeEnum, CollectItemView> collect)
        {
            var currentCollectAmount = collect.Sum(items => items.Value.Amount);
            // With a target of 20 the threshold is 18, so the hint is due once at most 2 remain,
            // and _count takes that remaining sum.
            var hintAmount = TargetObjectiveHint * percent / 100;

            if(currentCollectAmount <= TargetObjectiveHint - hintAmount && !isShowHint)
            {
                _count = currentCollectAmount;
            }
        }

        void OnTargetReached()
        {
            isShowHint = true;
        }

        void AddMatchBonusText(object cellSuperVisor, System.EventArgs eventArgs)
        {
            // Unsubscribing after the first start allows at most one hint per subscription.
            if (_count <= 0 || isShowHint)
            {
                return;
            }

            StartCoroutine(ShowMathBonusText());
            CellSuperVisor.CellSuperVisor.Instance.UpdateChanged -= AddMatchBonusText;
        }

        IEnumerator ShowMathBonusText()
        {
            yield return new WaitForSeconds(0.9f);
            BaseGameObject bonusObject;
            ObjectsStorage<BaseGameObject>.Instance.AddGameObject(ObjectTypeEnum.MatchBonusText, Point.Default, out bonusObject, false);
            var matchBonusObject = bonusObject as MatchBonusText;
            matchBonusObject.Initialize(_data.LevelType, _count);

            // Grids wider than 6 scale the text by DimX/6. For example, DimX 8 and DimY 10 give a
            // scale of about 1.33, a start at (3, 6) and an end at (3, 7.5).
            var scale = CellSuperVisor.CellSuperVisor.Instance.GridDimension.DimX > 6 ? CellSuperVisor.CellSuperVisor.Instance.GridDimension.DimX / 6f : 1f;
            var center = new FloatPoint(
                CellSuperVisor.CellSuperVisor.Instance.GridDimension.DimX * 0.5f - 1, 
                CellSuperVisor.CellSuperVisor.Instance.GridDimension.DimY * 0.6f);
            var targetPoint = new FloatPoint(center.X, center.Y + 1.5f);

            if(matchBonusObject != null)
            {
                matchBonusObject.StartMovingAnimation(center, targetPoint, scale);
            }
            isShowHint = true;
        }
    }
}
