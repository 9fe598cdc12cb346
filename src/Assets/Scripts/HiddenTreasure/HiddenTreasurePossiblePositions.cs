/*
 * Holds candidate spots for the treasure as objects and returns their local positions, either at
 * random or by index.
 */
using UnityEngine;

namespace Assets.Scripts.HiddenTreasure
{
	public class HiddenTreasurePossiblePositions : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] _possitions;
		
		public Vector3 GetRandomPosition()
		{
			// The integer Range excludes its upper bound, so the index stays inside the array. An
			// empty array would make index 0 fail.
			int randomIndex = Random.Range(0, _possitions.Length);
			return _possitions[randomIndex].transform.localPosition;
		}

		public Vector3 GetPositionByIndex(int index)
		{
			return _possitions[index].transform.localPosition;
		}
	}
}
