/*
 * Parents the collect-item views under this bar and places them at fixed local positions, chosen
 * by how many views there are.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.UI.HudElements.LevelTargetBars
{
	class CollectLevelTargetBar : LevelTargetBar 
	{
        const int BarSize = 300;

        int positionOffset;
        int ItemsStartPosition = -100;
        int ItemsPositionDelta = 70;

        public void AddCollectItems(List<CollectItemView> collectItemsViews) 
        {
            Vector3[] _itemsPositions = GetItemsPositions(collectItemsViews.Count);

            for (int i = 0; i < collectItemsViews.Count; i++) 
            {
                collectItemsViews[i].transform.parent = transform;

                // Setting parent keeps the world pose, so local position, rotation and scale are
                // reset before the final local position is applied.
                collectItemsViews[i].transform.localPosition = Vector3.zero;
                collectItemsViews[i].transform.localRotation = Quaternion.identity;
                collectItemsViews[i].transform.localScale = Vector3.one;

                collectItemsViews[i].transform.localPosition = _itemsPositions[i];
            }
        }

        /// <summary>
        /// Returns one position per item for counts 1 to 3. Any other count, 0 included, gets the
        /// four-position layout, so five or more views make AddCollectItems throw
        /// IndexOutOfRangeException.
        /// </summary>
        Vector3[] GetItemsPositions( int itemsCount ) 
        {
            switch (itemsCount) 
            {
                case 1:
                    return new Vector3[]{new Vector3(0,-3,0)};
                case 2:
                    return new Vector3[]
                    {new Vector3(-32,-3,0),new Vector3(36,-3,0)};
                case 3:
                    return new Vector3[]
                    {new Vector3(-32,-34,0),new Vector3(34,-34,0), new Vector3(0,10,0)};
                default:
                    return new Vector3[]
                    {new Vector3(-32,-35,0),new Vector3(25,-30,0), new Vector3(-32,10,0),new Vector3(25,15,0)};
            }
            
        }
	}
}
