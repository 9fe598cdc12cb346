using System.Collections;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    /// <summary>
    /// Level data for a fire: its starting level and the turns it takes to grow one level.
    /// </summary>
    public class FireInfo
    {
        public FireInfo()
        {
        }

        public FireInfo(int level, int turnsForTransform)
        {
            Level = level;
            TurnsForTransform = turnsForTransform;
        }

        public int Level { get; set; }

        public int TurnsForTransform { get; set; }
    }

    /// <summary>
    /// Fire with a level from 1 to 3, shown by that many stones. A match next to it puts it out by
    /// one level, and each damage scores by the level left; at level 0 it is gone. Every
    /// TurnsForTransform turns that nothing puts it out it grows a level.
    /// </summary>
    public class Fire : Obstacle
    {
        public const int MaxLevel = 3;
        public const string EjectAnimation = "Eject";

        private static readonly ObjectTypeEnum[] StonesViews =
            {
                ObjectTypeEnum.FireStonesView1,
                ObjectTypeEnum.FireStonesView2,
                ObjectTypeEnum.FireStonesView3
            };

        private int _level;
        private int _turnsForTransform;
        private int _turnsWithoutDamage;
        private GameObject _stonesView;

        public int Level
        {
            get { return _level; }
        }

        public override void Initialize(object info)
        {
            // Expects a FireInfo; any other object leaves the cast null and the next line throws.
            var fireInfo = info as FireInfo;
            _level = Mathf.Clamp(fireInfo.Level, 1, MaxLevel);
            _turnsForTransform = fireInfo.TurnsForTransform;
            UpdateView();
        }

        /// <summary>
        /// One turn without damage; at TurnsForTransform of them the fire grows a level.
        /// </summary>
        public void IncreaseLevel()
        {
            _turnsWithoutDamage++;
            if (_turnsWithoutDamage >= _turnsForTransform && _level < MaxLevel)
            {
                _turnsWithoutDamage = 0;
                _level++;
                UpdateView();
            }
        }

        /// <summary>
        /// The fire has just come out of a volcano.
        /// </summary>
        public void PlayEjectAnimation()
        {
            GetComponent<Animation>().Play(EjectAnimation);
        }

        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");
            _turnsWithoutDamage = 0;
            _level--;
            if (_level <= 0)
            {
                State = GameObjectState.Destroying;
                Visible = false;
                StartCoroutine(ShowScoresAndDestroy());
            }
            else
            {
                UpdateView();
                ShowScores();
                OnChanged("Game Object Damage processing completed");
            }
        }

        public override bool Visible
        {
            get { return _Visible; }
            set
            {
                base.Visible = value;
                if (_stonesView != null)
                {
                    _stonesView.SetActive(value);
                }
            }
        }

        /// <summary>
        /// The stones of the current level replace those of the last one.
        /// </summary>
        private void UpdateView()
        {
            if (_stonesView != null)
            {
                Destroy(_stonesView);
            }
            _stonesView = Instantiate(PoolManager.Instance.GetInstanceByType(StonesViews[_level - 1]), transform) as GameObject;
            _stonesView.transform.position = transform.position;
        }
    }
}
