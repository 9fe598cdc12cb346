/*
 * Defines a floating score label that is neither tracked nor an obstacle, moves at speed 0.1
 * through CustomUpdate on every frame, and destroys itself when its own Changed event carries
 * "Move To Position End". Its coordinate setters place the transform offset by the configured text
 * bounds and keep the Point and the separate X and Y fields in step.
 */
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    public class ScoreText : BaseGameObject
    {
        private float _fixedZPosition = -2.5f;

        public override float FixedZPosition
        {
            get { return _fixedZPosition; }
            set
            {
                // The setter only stores the value; the new z takes effect the next time a
                // coordinate setter runs.
                _fixedZPosition = value;
            }
        }

        public override Point Coordinates
        {
            get { return _Coordinates; }
            set
            {
                _Coordinates = value;
                // With a text width of 4 and a bounds centre y of 0.4, Coordinates (10, 20) put
                // the label at (8, 19, -2.5), since x loses 4 / 2 and y loses 5 * 0.4 / 2.
                transform.position = new Vector3(_Coordinates.X - Configuration.Textable.TextBounds.size.x / 2F, _Coordinates.Y - 5 * Configuration.Textable.TextBounds.center.y / 2F, FixedZPosition);
                _CoordinateX = _Coordinates.X;
                _CoordinateY = _Coordinates.Y;
            }
        }

        public override int CoordinateX
        {
            get { return _CoordinateX; }
            set
            {
                _CoordinateX = value;
                var oldPos = transform.position;
                // The x offset is taken from the new _CoordinateX, because _Coordinates.X is
                // updated only after this line.
                transform.position = new Vector3(_CoordinateX - Configuration.Textable.TextBounds.size.x / 2F, oldPos.y, FixedZPosition);
                _Coordinates.X = _CoordinateX;
            }
        }

        public override int CoordinateY
        {
            get { return _CoordinateY; }
            set
            {
                _CoordinateY = value;
                var oldPos = transform.position;
                // Only y is recomputed here; x is kept from the current transform.
                transform.position = new Vector3(oldPos.x, _CoordinateY - 5 * Configuration.Textable.TextBounds.center.y / 2F, FixedZPosition);

                _Coordinates.Y = _CoordinateY;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            
            IsTracked = false;
            IsObstacle = false;
            Speed = 0.1f;

            Changed += ScoreTextOnChanged;
        }

        public void Update()
        {
            CustomUpdate();
        }

        void ScoreTextOnChanged(object sender, EventArgsSimple e)
        {
            // The match is on the exact event text, so any other Changed message leaves the label
            // alive.
            if (e.Info == "Move To Position End")
            {
                DestroyObject();
            }
        }
    }
}
