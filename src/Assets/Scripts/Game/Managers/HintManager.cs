/*
 * Shows a delayed hint on the cells given to SetHintAnimation. When the tracker reports that the
 * last tracked object was removed, or a popup closes, a 5-second coroutine starts and then plays
 * the hint effect on those cells. Any other tracker event stops pending coroutines and clears hint
 * effects across the whole grid. The instance is created on first access to Instance and
 * subscribes to both events in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game.Managers
{
    public class HintManager : MonoBehaviour
    {
		/// <summary>
		/// Seconds of scaled time before a hint plays; while timeScale is 0 the wait does not
		/// progress.
		/// </summary>
		private const float Delay = 5F;

        protected static HintManager _instance = null;
        private static object lockObject = new object();
		/// <summary>
		/// Cells lit by SetAnimation; SetHintAnimation replaces the list as a whole.
		/// </summary>
		private List<Cell> _obj = new List<Cell>();
        
        public static HintManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Double-checked lock. AddComponent runs Awake immediately, which registers
                    // _instance and subscribes to events before this returns.
                    lock (lockObject)
                    {
                        if (_instance == null)
                        {
                            GameObject go = new GameObject("Singleton: " + typeof(HintManager).ToString());
                            _instance = go.AddComponent<HintManager>();
                        }                       
                    }
                }

                return _instance;
            }            
        }

        void Awake()
        {
            
           // A second HintManager destroys its whole GameObject, so only the first one keeps the
           // subscriptions.
           if (_instance)
                DestroyImmediate(this.gameObject);                            
            else 
           {
               _instance = GetComponent<HintManager>();
               LateAwake();
           }
        }
        
        protected void LateAwake() 
        {
			ObjectTracker.Instance.Changed+=ObjectTracker_Changed;
			UIManager.Instance.PopupClosed+=StopAnimation;
        }

		private void ObjectTracker_Changed(object sender, BaseGameObjectEventArgs e)
		{
			// The countdown starts only when a removal leaves the track list empty.
			if ((e.Info == "Object Removed from Track") && (ObjectTracker.Instance.TrackListOfGameObjects.Count == 0))
		    {
		        StartCoroutine(DelayAnimation());
		    }
		    else
		    {
		        StopAllCoroutines();
		        HideAllHints();
		    }
		}

		private void StopAnimation(object sender, BaseGameObjectEventArgs e)
		{
			StopAnimation();
		}

		public void SetHintAnimation(List<Cell> obj)
		{
            if(obj == null)
                return;

			// Pending countdowns are stopped and current effects cleared before the new cells are
			// stored.
			StopAllCoroutines();
			HideAllHints();
			_obj = obj;
			StartCoroutine(DelayAnimation());
		}
        
        IEnumerator DelayAnimation()
        {
			yield return new WaitForSeconds(Delay);
			SetAnimation(true);
        }

        private void StopAnimation()
        {
			StopAllCoroutines();
			HideAllHints();
			StartCoroutine(DelayAnimation());
        }

		private void StopAnimation(UIElementType obj)
		{
			StopAnimation();
        }

		private void SetAnimation(bool state)
		{
		    // Cells with no GamePlayObject are skipped.
		    foreach (var gameObject in _obj)
		    {
                if(gameObject.GamePlayObject != null)
		            gameObject.GamePlayObject.PlayHintEffect(state);
		    }
		}

		private void HideAllHints()
		{
            // Clears every cell in the supervisor's grid, not only the stored list.
            for(int i = 0; i < CellSuperVisor.CellSuperVisor.Instance.GridDimension.DimX; i++)
            {
                for (int j = 0; j < CellSuperVisor.CellSuperVisor.Instance.GridDimension.DimY; j++)
                {                    
					Cell currentObj = CellSuperVisor.CellSuperVisor.Instance.Container[i,j];
					if (currentObj.GamePlayObject != null)
					{
						currentObj.GamePlayObject.PlayHintEffect(false);
					}
                }
            }
		}

		void OnDestroy()
		{
			ObjectTracker.Instance.Changed-=ObjectTracker_Changed;
			UIManager.Instance.PopupClosed-=StopAnimation;
		}
		
		public void DestroyInstance()
		{
			// Destroys the component, not its GameObject. OnDestroy then unsubscribes, and
			// clearing _instance lets Instance create a fresh one.
			DestroyImmediate(_instance);
			_instance = null;
		}
    }
}
