/*
 * Floating bonus text that either praises a large match or announces a level objective.
 * Initialize(int) maps a match size to one of four localized bonus phrases.
 * Initialize(LevelTargetEnum, int) builds an objective sentence from a singular, plain or many key
 * plus the count, and raises the hold time before moving to 2.5 s. StartMovingAnimation then
 * places the text at a center point and pops it up from 30% of its target scale. After Delay it
 * moves the text to the target point with classic movement. One of the Initialize overloads has to
 * run before StartMovingAnimation, because Delay is read at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    internal class MatchBonusText : ScoreText
    {
        /// <summary>
        /// Smallest match size that gets a phrase; smaller sizes leave Text unchanged.
        /// </summary>
        public const int ActivateMatchSize = 8;

        private FloatPoint _destination;
        /// <summary>
        /// Seconds the text holds before moving: 0.5 by default, 2.5 once SetObjectiveHintText has
        /// run.
        /// </summary>
        private float Delay = 0.5f;
        private float _fixedZPosition = -4.5f;
        /// <summary>
        /// Setting the depth only stores the value here; the transform is never moved.
        /// </summary>
        public override float FixedZPosition
        {
            get
            {
                return _fixedZPosition;
            }
            set
            {
                _fixedZPosition = value;
            }
        }

        /// <summary>
        /// Expects a boxed int score; it is handed to the base class and then mapped as a match
        /// size. A non-int throws InvalidCastException.
        /// </summary>
        public override void Initialize(object info)
        {
            base.Initialize(info);
            var score = (int)info;
            UpdateView(score);
        }

        public void Initialize(int matchSize)
        {
            _destination = new FloatPoint(0, 200);
            var height = 1334 * ScreenHelper.ScaleX;
            DebugLogger.Log(height);
            UpdateView(matchSize);
        }


        public void Initialize(LevelTargetEnum LevelType, int count)
        {
            _destination = new FloatPoint(0, 200);
            SetObjectiveHintText(LevelType, count);

            this.Configuration.Textable.Size = 25;
            this.Configuration.Textable.Height = 45;
            this.Configuration.Textable.Size = 250;
        }


        /// <summary>
        /// Match sizes 8–9 pick phrase 1, 10–11 phrase 2, 12–13 phrase 3, and 14 or more phrase 4.
        /// Below 8, including zero and negatives, Text is left as it was; e.g. 11 selects
        /// KeyMatchBonusText2.
        /// </summary>
        private void UpdateView(int matchedObjects)
        {
            switch (matchedObjects)
            {
                case ActivateMatchSize:
                case 9:
                    Text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyMatchBonusText1");
                    break;
                case 10:
                case 11:
                    Text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyMatchBonusText2");
                    break;
                case 12:
                case 13:
                    Text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyMatchBonusText3");
                    break;
                case 14:
                    Text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyMatchBonusText4");
                    break;
                default:
                    if (matchedObjects > 14)
                    {
                        Text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyMatchBonusText4");
                    }
                    break;
            }
        }

        /// <summary>
        /// Each target type has three keys. A count of 1 or less picks the Singular key, 2 to 4
        /// picks the plain key, and 5 or more picks the Some key; e.g. Digging with 3 gives
        /// KeyMatchBonusDigging. BossFight sets no key.
        /// </summary>
        private void SetObjectiveHintText(LevelTargetEnum levelType, int count)
        {
            var text = string.Empty;

            switch (levelType)
            {
                case LevelTargetEnum.Collect:
                    text = "KeyMatchBonusCollectSingular";
                    if (count > 4)
                    {
                        text = "KeyMatchBonusCollectSome";
                    }
                    else if (count > 1)
                    {
                        text = "KeyMatchBonusCollect";
                    }
                    break;
                case LevelTargetEnum.BossFight:
                    break;
                case LevelTargetEnum.CapturedDragonling:
                    text = "KeyMatchCapturedDragonlingSingular";
                    if (count > 4)
                    {
                        text = "KeyMatchCapturedDragonlingSome";
                    }
                    else if (count > 1)
                    {
                        text = "KeyMatchCapturedDragonling";
                    }
                    break;
                case LevelTargetEnum.DefeatDragons:
                    text = "KeyMatchBonusDefeatDragonsSingular";
                    if (count > 4)
                    {
                        text = "KeyMatchBonusDefeatDragonsSome";
                    }
                    else if (count > 1)
                    {
                        text = "KeyMatchBonusDefeatDragons";
                    }
                    break;
                case LevelTargetEnum.Digging:
                    text = "KeyMatchBonusDiggingSingular";
                    if (count > 4)
                    {
                        text = "KeyMatchBonusDiggingSome";
                    }
                    else if (count > 1)
                    {
                        text = "KeyMatchBonusDigging";
                    }
                    break;
                case LevelTargetEnum.FeedDragonlings:
                    text = "KeyMatchBonusFeedDragonlingsSingular";
                    if (count > 4)
                    {
                        text = "KeyMatchBonusFeedDragonlingsSome";
                    }
                    else if (count > 1)
                    {
                        text = "KeyMatchBonusFeedDragonlings";
                    }
                    break;
                case LevelTargetEnum.HatchDragonlingEggs:
                    text = "KeyMatchBonusHatchDragonlingEggsSingular";
                    if (count > 4)
                    {
                        text = "KeyMatchBonusHatchDragonlingEggsSome";
                    }
                    else if (count > 1)
                    {
                        text = "KeyMatchBonusHatchDragonlingEggs";
                    }
                    break;
                case LevelTargetEnum.LostDragonlings:
                    text = "KeyMatchBonusLostDragonlingsSingular";
                    if (count > 4)
                    {
                        text = "KeyMatchBonusLostDragonlingsSome";
                    }
                    else if (count > 1)
                    {
                        text = "KeyMatchBonusLostDragonlings";
                    }
                    break;
                case LevelTargetEnum.Prison:
                    text = "KeyMatchBonusPrisonSingular";
                    if (count > 4)
                    {
                        text = "KeyMatchBonusPrisonSome";
                    }
                    else if (count > 1)
                    {
                        text = "KeyMatchBonusPrison";
                    }
                    break;
            }
            // Delay is raised for every level type, BossFight included.
            Delay = 2.5f;
            // The localized value is used as a format string, with count as argument {0}.
            Text = string.Format(UnitySingleton<LocalizationManager>.Instance.GetTextValue(text), count);
        }

        

        public void StartMovingAnimation(FloatPoint centerPoint, FloatPoint targetPoint, float scaleDelta)
        {
            // The target scale is the current local scale times scaleDelta on every axis, and the
            // start is 30% of that. E.g. scale 1 with delta 2 gives a target of 2.0 and a start of
            // 0.6, grown over 0.2 s.
            var scaleTarget = new Vector3(transform.localScale.x * scaleDelta, transform.localScale.y * scaleDelta,transform.localScale.z*scaleDelta);
            var scaleStart = scaleTarget * 0.3f;
            transform.localScale = scaleStart;
            // The text jumps to the center point first, so the pop-up happens there.
            CoordinatesFloat = centerPoint;

            iTween.ScaleTo(gameObject, scaleTarget, 0.2f);
            // Delay is read now, so an Initialize overload must have set it beforehand.
            StartCoroutine(MoveToPositionWithDelay(Delay, targetPoint));
        }

        /// <summary>
        /// The move starts after the hold; the pop lasts 0.2 s, so even with the 0.5 s default it
        /// has finished before the move begins.
        /// </summary>
        private IEnumerator MoveToPositionWithDelay(float delay, FloatPoint targetPoint)
        {
            yield return new WaitForSeconds(delay);
           MoveToPosition(targetPoint,MovementCharacterEnum.Classic);
        }
    }
}
