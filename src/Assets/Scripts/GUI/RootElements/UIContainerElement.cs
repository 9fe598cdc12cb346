/*
 * Base class for a UI panel that runs string-keyed commands when its buttons are clicked. On Awake
 * it calls PreInit and then InitUIHandlers, where subclasses fill the command table. On Start it
 * adds a UIEventRaiser to each child that has both a BoxCollider and a UIButton, routes all raiser
 * clicks to EventWorker, records the highest widget depth, and then calls FillUIElementsInfo.
 * OnDestroy clears the table and removes the click handlers.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using UnityEngine;

namespace Assets.Scripts.GUI.RootElements 
{
	public abstract class UIContainerElement : MonoBehaviour 
	{
	    /// <summary>
	    /// Keyed by the Info string of a click event, and filled by subclasses during Awake, before
	    /// Start wires up the clicks.
	    /// </summary>
	    protected Dictionary<string,ICommandUI> Commands;
        public UIElementType Type { get; set; }
        public int LastDepthValue { get; protected set; }
		
		protected UIContainerElement()
		{
			Commands = new Dictionary<string, ICommandUI>();
		}
	    
        protected abstract void InitUIHandlers();
        protected abstract void FillUIElementsInfo();

        private void Subscribe()
        {
            // Passing true also includes inactive children, so buttons that are currently hidden
            // still get raisers.
            Transform[] children = gameObject.GetComponentsInChildren<Transform>(true);
            foreach(Transform child in children)
            {
                if(child.GetComponent<BoxCollider>() != null && child.GetComponent<UIButton>() != null)
                {
                    child.gameObject.AddComponent<UIEventRaiser>();                
                }
            }
            
            // Subscribes every raiser in the subtree, including any that were already there before
            // the loop above.
            UIEventRaiser[] btns = gameObject.GetComponentsInChildren<UIEventRaiser>(true);
            foreach( UIEventRaiser btn in btns )
            {
                btn.Click += EventWorker;
            }        
        }
        
        protected void EventWorker(System.Object sender, UIEventArgs e)
        {
            try
            {
                // A click whose Info has no entry throws KeyNotFoundException, which the catch
                // below swallows, so unmapped buttons do nothing.
                if( Commands[e.Info].CanExecute() )
                {
                    Commands[e.Info].Execute();
                }
            }
            catch( KeyNotFoundException )
            {
                //do nothing
            }
        }

        protected virtual void CalculateLastDepthValue()
        {
            // For loading bars no depth is calculated, and LastDepthValue keeps whatever value it
            // already had.
            if(Type != UIElementType.LoadingBar)
            {
	            var sprites = GetMaxDepth(gameObject.GetComponentsInChildren<UISprite>());
	            var labels = GetMaxDepth(gameObject.GetComponentsInChildren<UILabel>());
	            // For example, a sprite maximum of 5 and a label maximum of 7 give 7.
	            LastDepthValue = labels > sprites ? labels : sprites;
            }  
        }

	    protected int GetMaxDepth(UIWidget[] widgets)
	    {
	        // An empty array returns 0. Starting from the first element lets all-negative depths
	        // work: depths -3 and -1 give -1.
	        var maxDepth = 0;
            if (widgets.Length > 0)
            {
                maxDepth = widgets[0].depth;
                foreach( var widget in widgets )
                {
                    if (widget.depth > maxDepth)
                    {
                        maxDepth = widget.depth;
                    }
                }

            }
	        return maxDepth;
	    }
        protected virtual void PreInit()
        {
        }

        #region MonoBehaviour delegates
		
		protected virtual void Awake()
		{
            PreInit();
			InitUIHandlers();
		}
		
        protected virtual void Start()
        {
            Subscribe();
            CalculateLastDepthValue();
			FillUIElementsInfo();
        }
		
        protected virtual void Update()
        {
        }
		
		protected virtual void OnDestroy()
		{
			Commands = null;
			
			// Passing true also includes raisers on inactive children, matching the subscription
			// done in Subscribe.
			UIEventRaiser[] btns = gameObject.GetComponentsInChildren<UIEventRaiser>(true);
            foreach( UIEventRaiser btn in btns )
            {
                btn.Click -= EventWorker;
            }
		}
		
       #endregion


        public virtual void EnableInput()
        {
            gameObject.SetColliderStateInAllChildren(true);
        }

        public virtual void DisableInput()
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
	}
}
