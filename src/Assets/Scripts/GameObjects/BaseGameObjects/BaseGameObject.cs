using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    /// <summary>
    /// Base of every piece on the board. Type, group, colour, score, text and movement come from
    /// the strategy configuration that the storage's configurator attaches; the piece itself keeps
    /// its grid position (one cell is 3 world units), its flags and its state, and reports each
    /// step of its life through Changed, whose Info text is the key of the event.
    /// </summary>
    public partial class BaseGameObject : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// World units of one grid cell.
        /// </summary>
        private const float CellSize = 3f;

        private const float HighlightScale = 1.2f;

        #endregion

        #region Fields

        protected Point _Coordinates = Point.Default;
        protected int _CoordinateX = -1;
        protected int _CoordinateY = -1;
        protected bool _Visible = true;
        protected Animation _animation;
        protected bool isHint;

        private FloatPoint _coordinatesFloat = FloatPoint.Default;
        private float _fixedZPosition = -2f;
        private IStrategyConfiguration<BaseGameObject> _configuration;

        #endregion

        #region Events

        public event EventHandler<EventArgsSimple> Changed;

        #endregion

        #region Properties

        /// <summary>
        /// The strategies of this piece. Setting them tunes the piece's move effects, which depend
        /// on its type.
        /// </summary>
        internal IStrategyConfiguration<BaseGameObject> Configuration
        {
            get { return _configuration; }
            set
            {
                _configuration = value;
                TuneEffect();
            }
        }

        /// <summary>
        /// Grid cell of the piece; setting it puts the piece at that cell at once.
        /// </summary>
        public virtual Point Coordinates
        {
            get { return _Coordinates; }
            set
            {
                _Coordinates = value;
                _CoordinateX = value.X;
                _CoordinateY = value.Y;
                _coordinatesFloat = Helper.AdeptPosition(value);
                transform.position = new Vector3(value.X * CellSize, value.Y * CellSize, FixedZPosition);
            }
        }

        public virtual int CoordinateX
        {
            get { return _CoordinateX; }
            set { Coordinates = new Point(value, _CoordinateY); }
        }

        public virtual int CoordinateY
        {
            get { return _CoordinateY; }
            set { Coordinates = new Point(_CoordinateX, value); }
        }

        /// <summary>
        /// Position between cells, for texts and effects that move freely; setting Coordinates
        /// sets it too.
        /// </summary>
        public FloatPoint CoordinatesFloat
        {
            get { return _coordinatesFloat; }
            set
            {
                _coordinatesFloat = value;
                transform.position = new Vector3(value.X * CellSize, value.Y * CellSize, FixedZPosition);
            }
        }

        public float CoordinateXFloat
        {
            get { return _coordinatesFloat.X; }
        }

        public float CoordinateYFloat
        {
            get { return _coordinatesFloat.Y; }
        }

        /// <summary>
        /// Depth of the piece in front of the board.
        /// </summary>
        public virtual float FixedZPosition
        {
            get { return _fixedZPosition; }
            set { _fixedZPosition = value; }
        }

        public virtual bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
                var pieceRenderer = GetComponent<Renderer>();
                if (pieceRenderer != null)
                {
                    pieceRenderer.enabled = value;
                }
            }
        }

        public ObjectTypeEnum ObjectType
        {
            get { return Configuration.ObjectType; }
        }

        public ObjectGroupEnum ObjectGroup
        {
            get { return Configuration.Groupable.ObjectGroup; }
        }

        public ColorEnum Color
        {
            get { return Configuration.Colorable.GetColor(); }
            set { Configuration.Colorable.SetColor(value); }
        }

        public int Score
        {
            get { return Configuration.Scorable.Score; }
        }

        public string Text
        {
            get { return Configuration.Textable.Text; }
            set { Configuration.Textable.Text = value; }
        }

        /// <summary>
        /// Normal while the piece plays; Destroying while it plays its end, Destroyed after.
        /// </summary>
        public GameObjectState State { get; set; }

        public IMoveEffects MoveEffectsInstance { get; protected set; }

        /// <summary>
        /// Movement speed; a move of one cell takes 1 / (100 × Speed) seconds.
        /// </summary>
        public float Speed { get; set; }

        /// <summary>
        /// The scale the piece is shown at; a move starts from it.
        /// </summary>
        public Vector3 DefaultScaleState { get; private set; }

        /// <summary>
        /// A piece that lands from a fall plays its fall effect.
        /// </summary>
        public bool IsWithFallEffect { get; protected set; }

        /// <summary>
        /// Pieces a player's track may take.
        /// </summary>
        public bool IsTracked { get; protected set; }

        public bool IsObstacle { get; protected set; }

        /// <summary>
        /// A piece with a raised speed of its own gets no extra speed on diagonal moves.
        /// </summary>
        public bool IsIncreaseSpeed { get; protected set; }

        /// <summary>
        /// The piece flies to the level target bar when it is destroyed.
        /// </summary>
        public bool FlagJumpToTargetBar { get; set; }

        /// <summary>
        /// Where the level target bar is, seen on the board; set when the flight starts.
        /// </summary>
        public Vector3 TargetBarPosition { get; private set; }

        #endregion

        #region Movement

        public void MoveToPosition(Point point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.AutoSearchAtBottomMove)
        {
            Configuration.Movable.MoveToPosition(point, movementCharacter);
        }

        public void MoveToPosition(FloatPoint point, MovementCharacterEnum movementCharacter = MovementCharacterEnum.AutoSearchAtBottomMove)
        {
            Configuration.Movable.MoveToPosition(point, movementCharacter);
        }

        public void MoveByOwnTrackList()
        {
            Configuration.Movable.MoveByOwnTrackList();
        }

        public void MoveByOwnTrackListFloat()
        {
            Configuration.Movable.MoveByOwnTrackListFloat();
        }

        public List<Point> OwnTrackList
        {
            get { return Configuration.Movable.OwnTrackList; }
            set { Configuration.Movable.OwnTrackList = value; }
        }

        public List<FloatPoint> OwnTrackListFloat
        {
            get { return Configuration.Movable.OwnTrackListFloat; }
            set { Configuration.Movable.OwnTrackListFloat = value; }
        }

        public bool IsAtMoving
        {
            get { return Configuration.Movable.IsAtMoving; }
        }

        public bool IsAtScaleDown
        {
            get { return Configuration.Movable.IsAtScaleDown; }
        }

        public bool IsAtScaleGrow
        {
            get { return Configuration.Movable.IsAtScaleGrow; }
        }

        public bool IsAtOwnTrackList
        {
            get { return Configuration.Movable.IsAtOwnTrackList; }
        }

        /// <summary>
        /// One step of the piece's movement and scaling; the cell or the storage calls it each
        /// frame while the piece moves.
        /// </summary>
        public void CustomUpdate()
        {
            Configuration.Movable.CustomUpdate();
        }

        public void ScaleDown()
        {
            Configuration.Movable.ScaleDown();
        }

        public void ScaleGrow()
        {
            Configuration.Movable.ScaleGrow();
        }

        #endregion

        #region Effects

        /// <summary>
        /// Builds the piece's move effects; pieces that have some override it.
        /// </summary>
        protected virtual void TuneEffect()
        {
        }

        /// <summary>
        /// The power-up the current track would make at this piece, shown over it; Undefined
        /// shows none.
        /// </summary>
        public ObjectTypeEnum PowerUpHint
        {
            get { return Configuration.PowerUpHint.HintType; }
            set { Configuration.PowerUpHint.HintType = value; }
        }

        public void StartFallEffectIndependently()
        {
            if (MoveEffectsInstance != null)
            {
                MoveEffectsInstance.StartFallEffectIndependently();
            }
        }

        public void StartJumpEffectIndependently()
        {
            if (MoveEffectsInstance != null)
            {
                MoveEffectsInstance.StartJumpEffectIndependently();
            }
        }

        /// <summary>
        /// A piece of a possible move is shown as selected while the hint is on.
        /// </summary>
        public virtual void PlayHintEffect(bool state)
        {
            isHint = state;
            if (MoveEffectsInstance == null)
            {
                return;
            }
            if (state)
            {
                MoveEffectsInstance.StartSelectedState();
            }
            else
            {
                MoveEffectsInstance.StopSelectedState();
            }
        }

        public virtual void PlayHighlightEffect()
        {
            transform.localScale = DefaultScaleState * HighlightScale;
        }

        public virtual void StopHighlightEffect()
        {
            transform.localScale = DefaultScaleState;
        }

        /// <summary>
        /// Finds the level target bar of the HUD and where it shows on the board; pieces that
        /// fly there call this first.
        /// </summary>
        public virtual void PlayJumpToTargetBarEffect(float time = 1)
        {
            var targetBar = GameObject.Find("LevelTargetBar");
            var hudCamera = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();
            var position = Camera.main.ViewportToWorldPoint(hudCamera.WorldToViewportPoint(targetBar.transform.position));
            TargetBarPosition = new Vector3(position.x, position.y, FixedZPosition);
        }

        /// <summary>
        /// Removes the move effects object of the piece.
        /// </summary>
        public void DestroyEffect()
        {
            var effects = MoveEffectsInstance as Component;
            if (effects != null)
            {
                Destroy(effects.gameObject);
            }
            MoveEffectsInstance = null;
        }

        #endregion

        #region Life

        public virtual void Initialize(object info)
        {
        }

        /// <summary>
        /// A hit on the piece; the plain piece is collected: it scores and goes.
        /// </summary>
        public virtual void DamageObject()
        {
            OnChanged("Game Object Damage processing started");
            StartCoroutine(ShowScoresAndDestroy());
        }

        /// <summary>
        /// Scores the piece (the kernel shows the score over it and the supervisor counts it,
        /// both on the scores-added event), then, a frame later, reports the damage done and
        /// destroys the piece.
        /// </summary>
        public IEnumerator ShowScoresAndDestroy()
        {
            ShowScores();
            yield return null;
            OnChanged("Game Object Damage processing completed");
            DestroyObject();
        }

        public void ShowScores()
        {
            OnChanged("Game Object scoress added event");
        }

        /// <summary>
        /// Reports the piece destroyed, so its cell lets it go, and removes it with its effects.
        /// A piece is destroyed once.
        /// </summary>
        public void DestroyObject()
        {
            if (State == GameObjectState.Destroyed)
            {
                return;
            }
            State = GameObjectState.Destroyed;
            OnChanged("Game Object Destroyed Event");
            if (Configuration != null)
            {
                Configuration.Destroy();
            }
            DestroyEffect();
            Destroy(gameObject);
        }

        public void OnChanged(string info)
        {
            var handler = Changed;
            if (handler != null)
            {
                handler(this, new EventArgsSimple { Info = info });
            }
        }

        protected virtual void Awake()
        {
            Speed = GameConstants.SpeedGemY;
            DefaultScaleState = transform.localScale;
            IsWithFallEffect = true;
        }

        #endregion
    }
}
