/*
 * Pauses and resumes a GameObject's Animator and ParticleSystem as it leaves or enters view. The
 * base class caches both components in Start and keeps a visibility flag, so Hide and Show act
 * only on a real change. The scroll-based subclass compares the map camera's vertical position
 * with bounds computed once in Initialize and checks it again on each UIScroll.Scrolled event.
 */
namespace Assets.Scripts.Map
{
    using UnityEngine;

    public abstract class UIAnimationStateBase : MonoBehaviour
    {
        private Animator _amin;

        private ParticleSystem _particle;

        /// <summary>
        /// Null until the first Hide or Show, so that first call always applies; later calls with
        /// the same state return early.
        /// </summary>
        private bool? _visible;

        #region Methods

        protected virtual void Start()
        {
            _amin = GetComponent<Animator>();
            _particle = GetComponent<ParticleSystem>();
        }

        protected void Hide()
        {
            if (_visible.HasValue && !_visible.Value)
            {
                return;
            }

            if (_amin != null)
            {
                _amin.enabled = false;
            }

            // The particle system is paused, not stopped, and Show resumes it only if it is
            // paused, so Show never starts a system that was not already playing.
            if (_particle != null && _particle.isPlaying)
            {
                _particle.Pause();
            }

            _visible = false;
        }

        protected void Show()
        {
            if (_visible.HasValue && _visible.Value)
            {
                return;
            }

            if (_amin != null)
            {
                _amin.enabled = true;
            }

            if (_particle != null && _particle.isPaused)
            {
                _particle.Play();
            }

            _visible = true;
        }
        #endregion
    }

    internal class UIAnimationStateScrollBased : UIAnimationStateBase
    {
        #region Fields

        private UnityEngine.Camera _camera;
        private Vector3 _bottomBound;
        private Vector3 _topBound;
        private Camera.UIScroll _uiScroll;

        #endregion
        #region Methods

        /// <summary>
        /// Needs a UIScroll in the scene with a Camera on its GameObject. The bounds sit one screen
        /// height below and above the node's screen row and are converted back to world space. The
        /// node counts as visible while the camera's y lies between them. Example: on a 1080-pixel
        /// screen, that range covers 2160 pixels of camera travel centred on the node.
        /// </summary>
        public void Initialize()
        {
            _uiScroll = FindObjectOfType<Camera.UIScroll>();
            _uiScroll.Scrolled += UIScroll_Scrolled;
            _camera = _uiScroll.gameObject.GetComponent<UnityEngine.Camera>();

            Vector3 nodeWorldPosition = _camera.WorldToScreenPoint(gameObject.transform.position);
            var screenPosition = _camera.WorldToScreenPoint(_camera.transform.position);

            screenPosition.y = nodeWorldPosition.y;
            _bottomBound = screenPosition;
            _bottomBound.y -= Screen.height;
            _bottomBound = _camera.ScreenToWorldPoint(_bottomBound);

            _topBound = screenPosition;
            _topBound.y += Screen.height;
            _topBound = _camera.ScreenToWorldPoint(_topBound);

            UpdateView();
        }
        private void UpdateView()
        {
            if (_camera.transform.position.y >= _bottomBound.y && _camera.transform.position.y <= _topBound.y)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        private void UIScroll_Scrolled(object sender, System.EventArgs e)
        {
            UpdateView();
        }

        /// <summary>
        /// Removes the scroll subscription; callers must invoke it, since nothing here calls it
        /// from Unity's OnDestroy.
        /// </summary>
        public void Destroy()
        {
            if (_uiScroll != null)
            {
                _uiScroll.Scrolled -= UIScroll_Scrolled;
            }
        }
        #endregion
    }
}
