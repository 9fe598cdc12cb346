/*
 * Ends each player track by counting the act, damaging the tracked gems one by one with sounds,
 * passing tracked power-ups to the power-up worker, and awarding score bonuses as floating texts.
 * Control starts in the supervisor's pre-update callback and runs through DestroyTrackedPoints.
 * After that, OpenUpdateFlagAndDestroyParticle reopens the update: either a coroutine calls it
 * once destruction ends, or, in the six combo modes, a combo-end message to OnChangedCallBack
 * calls it. Supervisor Changed events build a per-turn list of damaged objects, and that list
 * decides whether the match bonus text appears, at most once per turn. The track length bonus
 * waits in a field until the last tracked object finishes its damage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game.GameplayWorkers
{
    internal class WorkerScoresFinal : BaseWorker
    {
        private readonly Scorer<BaseGameObject> _scorer;
        /// <summary>
        /// Pending track length bonus. AddTrackBonus sets it, and ShowBonusScore reads it after a
        /// delay and then zeroes it.
        /// </summary>
        private int _trackBonusScore;
        /// <summary>
        /// Set by StopActivity; after that OnChangedCallBack ignores every message.
        /// </summary>
        private bool _isActivityStopped;
        /// <summary>
        /// Distinct objects whose damage began since the last track start; its count decides
        /// whether the match bonus text is shown.
        /// </summary>
        private List<BaseGameObject> _matchDamagedObjects;
        /// <summary>
        /// Limits AddMatchBonusText to one run per turn; it is reset on each track start.
        /// </summary>
        private bool _matchBonusAdded;
        private Camera _hudCamera;

        public WorkerScoresFinal(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _scorer = CellSuperVisor.Scorer;
            // Both handlers listen to the same supervisor event and filter by message text, so
            // each one sees every change.
            CellSuperVisor.Changed += GameObjectCollectedCallback;
            CellSuperVisor.Changed += GameObjectDamageStartedCallback;

            _matchDamagedObjects = new List<BaseGameObject>();

            _hudCamera = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();
        }

        protected override void PreUpdateChangedCallBack(object sender, System.EventArgs e)
        {
            if (!CheckValidationForPreUpdate()) return;
            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }

        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            // The act is counted first, then the tracked gems are damaged, and only after that is
            // the update reopened.
            PreUpdateRefreshScore(trackedPoints);
            List<Point> gemsPoints;
            DestroyTrackedPoints(trackedObjects, out gemsPoints);

            // In the six combo modes the update is not reopened here. The matching combo-end
            // message in OnChangedCallBack reopens it instead, so the board stays closed while the
            // combo plays.
            if (CellSuperVisor.PlayActMode != GamePlayActMode.PowerUpsComboDoubleArrows &&
                CellSuperVisor.PlayActMode != GamePlayActMode.PowerUpsComboArrowBomb &&
                CellSuperVisor.PlayActMode != GamePlayActMode.PowerUpsComboDoubleBombs &&
						    CellSuperVisor.PlayActMode != GamePlayActMode.PowerUpsComboDoublePrisms &&
						    CellSuperVisor.PlayActMode != GamePlayActMode.PowerUpsComboBombPrism &&
                CellSuperVisor.PlayActMode != GamePlayActMode.PowerUpsComboArrowPrism)
                CellSuperVisor.StartCoroutine(_GamePlayHelper.WaitWhileDestroy(OpenUpdateFlagAndDestroyParticle, gemsPoints));
        }

        private void DestroyTrackedPoints(List<BaseGameObject> trackedObjects, out List<Point> gemsPoints)
        {
            // Only gems are damaged here, and their coordinates are gathered before the coroutine
            // starts so that it walks a fixed list.
            var gemObjects = Helper.FindAll(trackedObjects, e => e.ObjectGroup == ObjectGroupEnum.Gem);
            gemsPoints = new List<Point>();
            foreach (var gemObject in gemObjects)
                gemsPoints.Add(gemObject.Coordinates);

            var powerUpsObjects = Helper.FindAll(trackedObjects, e => e.ObjectGroup == ObjectGroupEnum.PowerUps);
            ShowScoresAndRemoveTrackedObjects(gemsPoints);

            // Tracked power-ups go to the power-up worker only in plain PowerUps mode; in any
            // other mode this method leaves them alone.
            if (powerUpsObjects.Count > 0 && CellSuperVisor.PlayActMode == GamePlayActMode.PowerUps)
            {
                var workerPowerUps = CellSuperVisor.GetWorkerByType<Game.GameplayWorkers.PowerUps.WorkerPowerUps>() as Game.GameplayWorkers.PowerUps.WorkerPowerUps;
                workerPowerUps.Process(powerUpsObjects);
            }
            // The last tracked object receives the length bonus, so the list must hold at least
            // one object.
            AddTrackBonus(trackedObjects[trackedObjects.Count - 1], trackedObjects.Count); 
        }

        public override void OnChangedCallBack(object sender, EventArgsGeneric<object> e)
        {
            if (_isActivityStopped)
            {
                DebugLogger.Log("WorkerScoresFinal OnChangedCallBack after activity stop");
                return;
            }

            // Every combo-end message reopens the update in the same way; the log text only
            // records which combo ended.
            if (e.Info == "Open CustomUpdate after Double Bash")
            {
                DebugLogger.Log("Open by DoublePrismCombo End");
                OpenUpdateFlagAndDestroyParticle();
            }
            else if (e.Info == "Open CustomUpdate after Swipe")
            {
                DebugLogger.Log("Open by PowerUpsMode End");
                OpenUpdateFlagAndDestroyParticle();
            }
            else if (e.Info == "Open CustomUpdate after Double Throw")
            {
                DebugLogger.Log("Open by DoubleArrow End");
                OpenUpdateFlagAndDestroyParticle();
            }
            else if (e.Info == "Open CustomUpdate after Sword Throw")
            {
                DebugLogger.Log("Open by ArrowBombCombo End");
                OpenUpdateFlagAndDestroyParticle();
            }
            else if (e.Info == "Open CustomUpdate after double Bombs combo processing")
            {
                DebugLogger.Log("Open by DoubleBomb End");
                OpenUpdateFlagAndDestroyParticle();
            }
            else if (e.Info == "Open CustomUpdate after Sword Bash")
            {
                DebugLogger.Log("Open by BombPrismCombo End");
                OpenUpdateFlagAndDestroyParticle();
            }
            else if (e.Info == "Open CustomUpdate after Knife Bash")
            {
                DebugLogger.Log("Open by ArrowPrismCombo End");
                OpenUpdateFlagAndDestroyParticle();
            }

            // This is checked apart from the chain above, so an explosion start can show the match
            // bonus text before any reopen happens.
            if (e.Info == EventMessages.EventPowerUpsExplosionStarted)
            {
                AddMatchBonusText();
            }
        }

        protected override void UpdateChangedCallBack(object sender, System.EventArgs e)
        {}

        private void GameObjectCollectedCallback(object sender, BaseGameObjectEventArgs e)
        {
            // Adds the object's own Score to the total when the object reports that its score was
            // added.
            if (e.Info == "Game Object scoress added event")
                _scorer.IncreaseTotalScoreExternally(e.GemObjectSender.Score);
        }

        /// <summary>
        /// Creates the list of matchedDamaged objects, and creates a CoolText after its ending 
        /// if the list is large enough.
        /// The list is cleared on the start of each turn.
        /// The CoolText is added only once each turn.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Assets.Scripts.Shared.BaseGameObjectEventArgs"/> instance containing the event data.</param>
        private void GameObjectDamageStartedCallback(object sender, BaseGameObjectEventArgs e)
        {
            // A track start clears the list and re-arms the once-per-turn flag.
            if (e.Info == "Track Start Work Event")
            {
                _matchDamagedObjects.Clear();
                _matchBonusAdded = false;
            }

            // Contains keeps each object counted once, even if it reports a damage start several
            // times.
            if (e.Info == "Game Object Damage processing started" && !_matchDamagedObjects.Contains(e.GemObjectSender))
                _matchDamagedObjects.Add(e.GemObjectSender);
        }

        private void AddMatchBonusText()
        {
            // The flag is set before the size check. If the first call in a turn sees fewer than 8
            // objects, later calls that turn add no text even when the list has grown.
            if (_matchBonusAdded) return;
            _matchBonusAdded = true;

            if (_matchDamagedObjects.Count >= 8)
            {
                // Objective texts already on screen are removed before the bonus text is added.
                var objectivesText = Object.FindObjectsOfType<ObjectiveText>();
                foreach (var text in objectivesText)
                    text.GetComponent<BaseGameObject>().DestroyObject();

                BaseGameObject gameObject;
                ObjectsStorage<BaseGameObject>.Instance.AddGameObject(ObjectTypeEnum.MatchBonusText, Point.Default, out gameObject);
                gameObject.Initialize(_matchDamagedObjects.Count);
                var matchBonus = gameObject as MatchBonusText;

                var amplitudeScale = 6f;
                // Example: DimX 9 gives an amplitude of 1.5, and any DimX up to 6 gives 1. The
                // text starts at (DimX/2 - 1, 0.6·DimY), which is (3, 6) on an 8x10 grid, and
                // rises 1.5 to (3, 7.5).
                float amplitude = _GridDimension.DimX > 6 ? _GridDimension.DimX / amplitudeScale : 1;
                var startPos = new FloatPoint((_GridDimension.DimX * 0.5f) - 1f, _GridDimension.DimY * 0.6f);
                var endPos = new FloatPoint(startPos.X, startPos.Y + 1.5f);
                matchBonus.StartMovingAnimation(startPos, endPos, amplitude);
            }
        }

        private void AddTrackBonus(BaseGameObject lastTrackedObject, int trackedObjectsCount)
        {
            // Only tracks longer than 3 pay, at 50 for each object beyond the third, so 5 objects
            // give 100. The score is not added yet; it waits until the last object's damage
            // finishes.
            if (trackedObjectsCount > 3)
            {
                _trackBonusScore = (trackedObjectsCount - 3) * 50;
                lastTrackedObject.Changed += GameObjectDamageCompletedCallback;
            }
        }

        private void GameObjectDamageCompletedCallback(object sender, EventArgsSimple e)
        {
            // Whichever of the two messages arrives first unsubscribes the handler, so each
            // subscription shows the bonus once.
            if (e.Info == "Game Object Damage processing completed" || e.Info == "Game Object scoress added event")
            {
                var lastTrackedObject = sender as BaseGameObject;
                lastTrackedObject.Changed -= GameObjectDamageCompletedCallback;
                CellSuperVisor.StartCoroutine(ShowBonusScore(lastTrackedObject));
            }
        }

        private IEnumerator ShowBonusScore(BaseGameObject gameObject)
        {
            // _trackBonusScore is read after this wait and then zeroed, so a pending bonus is paid
            // once.
            yield return new WaitForSeconds(0.15f);

            BaseGameObject scoresObject;
            ObjectsStorage<BaseGameObject>.Instance.AddGameObject(ObjectTypeEnum.ScoreText, gameObject.Coordinates, out scoresObject, true);
            scoresObject.CoordinatesFloat = gameObject.CoordinatesFloat;
            // The text starts on the object and rises by 0.666 cells.
            scoresObject.MoveToPosition(new FloatPoint(gameObject.CoordinateX, gameObject.CoordinateY + 0.666f)
                , MovementCharacterEnum.Classic);
            var scoresStr = "+" + _trackBonusScore.ToString(CultureInfo.InvariantCulture);
            scoresObject.Color = ColorEnum.Undefined;
            scoresObject.Text = scoresStr;
            _scorer.IncreaseTotalScoreExternally(_trackBonusScore);
            _trackBonusScore = 0;
        }

        public void AddObjectiveBonus()
        {
            // Adds a flat 1000 and shows it as text rising 1.5 from the grid's middle, for example
            // from (3, 5) to (3, 6.5) on an 8x10 grid.
            _scorer.IncreaseTotalScoreExternally(1000);

            BaseGameObject scoresObject;
            ObjectsStorage<BaseGameObject>.Instance.AddGameObject(ObjectTypeEnum.ObjectiveBonus, Point.Default, out scoresObject);
            var position = new FloatPoint((_GridDimension.DimX * 0.5f) - 1f, _GridDimension.DimY * 0.5f);
            scoresObject.CoordinatesFloat = position;
            scoresObject.Text = "+" + 1000;
            scoresObject.MoveToPosition(new FloatPoint(position.X, position.Y + 1.5f), MovementCharacterEnum.Classic);
        }

        private void OpenUpdateFlagAndDestroyParticle()
        {
            // Clears the act mode and the combo flag, reopens the supervisor update, starts the
            // power-up creator worker, and then tries the match bonus text.
            CellSuperVisor.SetUndefinedActMode();
            CellSuperVisor.IsComboMode = false;
            CellSuperVisor.IsClosedUpdate = false;
            var workerCreatorPowerUp = CellSuperVisor.GetWorkerByType<WorkerCreatorPowerUp>() as WorkerCreatorPowerUp;
            workerCreatorPowerUp.Start();

            AddMatchBonusText();
        }

        private void PreUpdateRefreshScore(IEnumerable<Point> trackedPoints)
        {
            RefreshTotalTrackerActs();
        }

        private void RefreshTotalTrackerActs()
        {
            _scorer.IncreaseTotalTrackerActs();
        }

        public void ShowScoresAndRemoveTrackedObjects(List<Point> trackedPoints)
        {
            CellSuperVisor.StartCoroutine(ShowScoresAndRemoveTrackedObjectsIEnumerator(trackedPoints));
        }

        public IEnumerator ShowScoresAndRemoveTrackedObjectsIEnumerator(List<Point> trackedPoints)
        {
            // IsActive stays true for the whole staggered destruction, so the worker reports busy
            // until the last point is handled.
            IsActive = true;
            yield return CellSuperVisor.StartCoroutine(ShowScoreAndDestroyObjectsByPoints(trackedPoints));
            IsActive = false;
        }

        private IEnumerator ShowScoreAndDestroyObjectsByPoints(IEnumerable<Point> trackedPoints)
        {
            var destroySoundNumber = 0;
            foreach (var point in trackedPoints)
            {
                // A point whose cell is empty is skipped, but it still costs the 0.06 s step
                // below.
                var cell = CellSuperVisor.Container[point.X, point.Y];
                var cellGameObject = cell.GamePlayObject;
                if (cellGameObject != null)
                {
                    if (cell.ObjectGroupType == ObjectGroupEnum.Gem)
                    {
                        // The sound index counts only gems, so the n-th damaged gem plays with
                        // index n-1 no matter how many empty cells came before it.
                        Managers.AudioManager.Instance.PlaySoundDamage(cell.ObjectType, destroySoundNumber);
                        destroySoundNumber++;
                    }
                    cell.DamageGamePlayObject();
                }
                yield return new WaitForSeconds(0.06f);
            }
        }

        public override void StopActivity()
        {
            base.StopActivity();
            // Only OnChangedCallBack checks this flag; the other handlers stay subscribed.
            _isActivityStopped = true;
        }
    }
}
