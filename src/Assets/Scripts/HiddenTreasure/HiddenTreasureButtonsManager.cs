/*
 * Keeps the map's two treasure buttons in step with HiddenTreasureStorage. Awake hides both
 * buttons, subscribes to storage events and then restores the current state. A found treasure
 * shows the countdown button, and an unfound one shows the unfound button. Later storage events
 * swap between the two buttons, and most visibility changes reposition the grid so the remaining
 * buttons close the gap. The subscriptions are removed in OnDestroy.
 */
using Assets.Scripts.Map.UI;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server.HiddenTreasure;
using UnityEngine;

namespace Assets.Scripts.HiddenTreasure
{
    public class HiddenTreasureButtonsManager : MonoBehaviour
    {
        [SerializeField] private ButtonFoundHiddenTreasure _buttonFoundHiddenTreasure;
        [SerializeField] private ButtonUnfoundHiddenTreasure _buttonUnfoundHiddenTreasure;
        [SerializeField] private UIGrid _grid;
        [SerializeField] private CompassRotate compass;

        private void Awake()
        {
            _buttonFoundHiddenTreasure.gameObject.SetActive(false);
            _buttonUnfoundHiddenTreasure.gameObject.SetActive(false);
            Subscribe();
            
            // Nothing is shown unless treasure data exists and at least one chest remains.
            if (HiddenTreasureStorage.Instance.TreasureDataGenerated && HiddenTreasureStorage.Instance.AvailableChestAmount > 0)
            {
                if (HiddenTreasureStorage.Instance.TreasureFound)
                {
                   float treasureLeftTime = HiddenTreasureStorage.Instance.GetCurrentTreasureTimeLeft(); 
                   // Initialize activates the found button itself and starts its countdown.
                   _buttonFoundHiddenTreasure.Initialize(treasureLeftTime);
                }
                else
                {
                    SetVisibeButtonUnfoundHiddenTreasure(true);
                }
            }
        }

        private void Subscribe()
        {
            HiddenTreasureStorage.Instance.TreasureFoundAction += OnTreasureFoundActions;
            HiddenTreasureStorage.Instance.TreasureDataGeneratedAction += OnTreasureDataGeneratedActions;
            HiddenTreasureStorage.Instance.TreasureExpiredAction += OnTreasureExpiredActions;
            HiddenTreasureStorage.Instance.TreasureOpenedAction += OnTreasureOpenedActions;
        }

        private void Unsubscribe()
        {
            HiddenTreasureStorage.Instance.TreasureFoundAction -= OnTreasureFoundActions;
            HiddenTreasureStorage.Instance.TreasureDataGeneratedAction -= OnTreasureDataGeneratedActions;
            HiddenTreasureStorage.Instance.TreasureExpiredAction -= OnTreasureExpiredActions;
            HiddenTreasureStorage.Instance.TreasureOpenedAction -= OnTreasureOpenedActions;
        }

        void OnDestroy()
        {
            Unsubscribe();
        }

        private void OnTreasureFoundActions()
        {
            SetVisibeButtonUnfoundHiddenTreasure(false);
            // Resets the stored compass state key to 0 once the treasure is found.
            PlayerPrefs.SetInt("compass_state", 0);
            float treasureLeftTime = HiddenTreasureStorage.Instance.GetCurrentTreasureTimeLeft();
            _buttonFoundHiddenTreasure.Initialize(treasureLeftTime);
        }

        private void OnTreasureDataGeneratedActions()
        {
            SetVisibeButtonUnfoundHiddenTreasure(true);
        }

        private void OnTreasureExpiredActions()
        {
            SetButtonFoundHiddenTreasure(false);
            // After a treasure expires or is opened, the unfound button comes back only while
            // chests remain.
            if (HiddenTreasureStorage.Instance.AvailableChestAmount > 0)
            {
                SetVisibeButtonUnfoundHiddenTreasure(true);
            }
        }

        private void OnTreasureOpenedActions()
        {
            SetButtonFoundHiddenTreasure(false);
            if (HiddenTreasureStorage.Instance.AvailableChestAmount > 0)
            {
                SetVisibeButtonUnfoundHiddenTreasure(true);
            }
        }

        private void SetVisibeButtonUnfoundHiddenTreasure(bool value)
        {
            // Players who have opened 5 or fewer levels never see the unfound button, whatever
            // value is requested. The compass and grid are left unchanged in that case.
            if(LevelsStorage.Instance.MaxOpenedLevel <= 5)
            {
                _buttonUnfoundHiddenTreasure.gameObject.SetActive(false);
                return;
            }
            _buttonUnfoundHiddenTreasure.gameObject.SetActive(value);
            compass.SetVisible(value);
            _grid.Reposition();
        }

        private void SetButtonFoundHiddenTreasure(bool value)
        {
            _buttonFoundHiddenTreasure.gameObject.SetActive(value);
            _grid.Reposition();
        }
    }
}
