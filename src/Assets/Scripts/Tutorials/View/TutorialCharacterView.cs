/*
 * Scales a tutorial character so its icon reaches a requested height, measured against the icon
 * height captured in Awake, and moves it horizontally; BorderOffset reports the border sprite's
 * width-to-height ratio.
 */
using UnityEngine;

namespace Assets.Scripts.Tutorials.View
{
    internal class TutorialCharacterView : MonoBehaviour
    {
		[SerializeField]
	    private UISprite _iconSprite;

		[SerializeField]
		private UISprite _borderSprite;

		private int _defaultHeight;

		public float BorderOffset
		{
			get
			{
				UIWidget widget = _borderSprite.GetComponent<UIWidget>();
				return (float)widget.width / widget.height;
			}
		}

		private void Awake()
		{
			_defaultHeight = _iconSprite.GetComponent<UIWidget>().height;
		}

	    public void UpdateView(float height, float positionX)
	    {
			// For example, a default height of 200 and a requested 300 give a uniform scale of
			// 1.5.
			float scale = height / _defaultHeight;
			transform.localScale = new Vector3(scale, scale, scale);
			transform.localPosition = new Vector3(positionX, transform.localPosition.y, transform.localPosition.z);
	    }
    }
}
