/*
 * Spawns a colored particle effect at a game object's on-screen position, flies it to a target
 * point given in HUD camera space, and then destroys it. Positions pass between cameras through
 * viewport coordinates, so the effect appears where the object is on screen even though a separate
 * particles camera draws it. The constructor does all the work in order: find the cameras, convert
 * the target, instantiate the particles, place them, color them and start the move.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GameObjects.FillBarParticles;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Strategy.Classes.Colorable
{
    /// <summary>
    /// Класс, инкапсулирующий в себе работу с партиклами FillBarParticleSystem. 
    /// </summary>
    public class ColorableFillBarParticle : MonoBehaviour
    {
        private const float _animationDuration = 0.5f;

        private FillBarGemParticleSystem _particleSystem;
        private Vector3 _targetMovePosition;
        private Camera _particlesCamera;

        private ColorEnum _color = ColorEnum.Undefined;

        /// <summary>
        /// Конструктор цвета для полоски заполнения
        /// </summary>
        public ColorableFillBarParticle(BaseGameObject baseObject, GameObject particlesInstance, Vector3 targetPosition)
        {
            // Both cameras are found by tag. If either tag matches no object,
            // FindGameObjectWithTag returns null and the GetComponent call after it throws.
            _particlesCamera = GameObject.FindGameObjectWithTag("ParticlesCamera").GetComponent<Camera>();
            var hudCamera = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();
            
            // The target arrives in HUD camera space and is converted only once, here, into
            // particles camera space.
            _targetMovePosition = ConvertVectorBetweenCameras(hudCamera, _particlesCamera, targetPosition);
            
            var resourceIdentifier = new ResourceIdentifier(ObjectTypeEnum.FillBarGemCollectedParticles);
            var particleSystemGameObject = UnityEngine.Object.Instantiate(particlesInstance) as GameObject;

            particleSystemGameObject.transform.position
                = this.ConvertVectorBetweenCameras(Camera.main, _particlesCamera, baseObject.transform.position);
            _particleSystem = particleSystemGameObject.GetComponent<FillBarGemParticleSystem>();

            SetColor(baseObject.Color);
            RunMoveAnimation();
        }

        private Vector3 ConvertVectorBetweenCameras(Camera inCamera, Camera outCamera, Vector3 vector)
        { 
            // WorldToViewportPoint maps the point into 0..1 screen fractions plus depth, and the
            // other camera maps those back into its own world space at the same depth. A point at
            // the centre of the first camera's view, viewport (0.5, 0.5), lands at the centre of
            // the second camera's view.
            Vector3 viewportPoint = inCamera.WorldToViewportPoint(vector);
            Vector3 resultVector = outCamera.ViewportToWorldPoint(viewportPoint);
            return resultVector;
        }

        private void RunMoveAnimation()
        {
            // The delayed destroy uses the same duration as the tween, so the object is removed as
            // the move finishes.
            UnityEngine.Object.Destroy(_particleSystem.gameObject, _animationDuration);
            iTween.MoveTo(_particleSystem.gameObject, iTween.Hash(
                   "position", _targetMovePosition,
                   "time", _animationDuration));
        }

        private void SetColor(ColorEnum color)
        {
            _color = color;
            this.SetParticleSystemColor(_color);
        }
        public void SetParticleSystemColor(ColorEnum color)
        {
            ParticleSystem ps = _particleSystem.GetColoredParticleSystem();
            // Purple maps to magenta. Any other value, such as Undefined, leaves the start color
            // as it was.
            switch (color)
            {
                case ColorEnum.Blue:
                    ps.startColor = Color.blue;
                    break;
                case ColorEnum.Green:
                    ps.startColor = Color.green;
                    break;
                case ColorEnum.Purple:
                    ps.startColor = Color.magenta;
                    break;
                case ColorEnum.Red:
                    ps.startColor = Color.red;
                    break;
                case ColorEnum.Yellow:
                    ps.startColor = Color.yellow;
                    break;
            }
        }
    }
}
