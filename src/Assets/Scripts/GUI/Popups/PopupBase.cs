/*
 * Common base for popups built on UIContainerElement. Awake scales the optional content object to
 * the screen, and Start toggles the seasonal sprites. InitUIHandlers wires the close button,
 * starts the default appearance effect when the animation clip is "Popup_Default", fills localized
 * text and subscribes to language changes. Close raises OnClosePopup, plays a close sound and
 * removes the popup through UIManager. Every exit path unsubscribes from LanguageChanged.
 */
using System;
using System.Collections;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.RootElements;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;

using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal abstract class PopupBase : UIContainerElement
    {
        [Header("Base")]
        public UIButton BtnClose;

        /// <summary>
        /// Raised only by Close. CloseWithoutEventRaising and a plain destroy skip it.
        /// </summary>
        public Action OnClosePopup;

        /// <summary>
        /// Non-null only while WaitAnimation is waiting out the appearance clip. Hide and Show
        /// check it to handle a popup that changes state mid-animation.
        /// </summary>
        private Animation _appearingAnimation;

        [SerializeField]
        [Header("Crysmass")]
        protected UISprite[] crysmassprites;

        [Header("Sound")]
        private bool isNeedPlayOpenClip;

        private bool isNeedPlayCloseClip;

        [SerializeField] protected AudioClip ClipOpenPopup;
        [SerializeField] protected AudioClip ClipClosePopup;

        [SerializeField]
        [Header("Custom")]
        protected GameObject _content;

        /// <summary>
        /// Assigned only through Init(UIContainerElement). It is null until that is called.
        /// </summary>
        public UIContainerElement Parent { get; protected set; }

        public void Init(UIContainerElement parent)
        {
            Parent = parent;
        }

        protected virtual void GetText()
        {
        }

        protected virtual void OnLanguageChanged()
        {
            GetText();
        }

        protected override void Start()
        {
            base.Start();

            SetCrysmassView();
        }

        /// <summary>
        /// Проставили коллбеки для кнопок которые нужно соединить с клиентом в наследуемых классах
        /// </summary>
        protected override void InitUIHandlers()
        {
            // Derived classes call this base method first, so the close command is registered
            // before their own commands are added.
            if (BtnClose != null)
            {
                Commands.Add(BtnClose.name, new SimpleActionClickCommand(Close));
            }

            var animation = GetComponent<Animation>();

            // The coroutine-driven appearance runs only for a clip named "Popup_Default". Any
            // other Animation component is left alone.
            if (animation != null && animation.clip.name == "Popup_Default")
            {
                StartCoroutine(WaitAnimation(animation));

                if (animation.enabled)
                {
                    // PlayDefaultAnimation needs a UIPanel in the children, because it sets alpha
                    // without a null check.
                    StartCoroutine(PlayDefaultAnimation());
                }
            }

            GetText();
            // Each subscription here is matched by an unsubscribe in Close,
            // CloseWithoutEventRaising and OnDestroy. Removing an absent handler from a C# event
            // does nothing, so reaching more than one of them is harmless.
            UnitySingleton<LocalizationManager>.Instance.LanguageChanged += OnLanguageChanged;
        }

        /// <summary>
        /// Заполнения UIElement-а информацией после установления связи с клиентом.
        /// </summary>
        protected override void FillUIElementsInfo()
        {
            // A popup-specific open clip takes precedence over the generic PopupLevel UI sound.
            if (ClipOpenPopup != null)
            {
                UnitySingleton<AudioManager>.Instance.PlayPopupSound(ClipOpenPopup);
            }
            else
            {
                UnitySingleton<AudioManager>.Instance.PlaySoundUi(UIAudioClipTypes.PopupLevel);
            }
        }

        /// <summary>
        /// Вызывается когда попап прячется (скрывается на задний план).
        /// </summary>
        public override void Hide()
        {
            base.Hide();

            if (_appearingAnimation != null)
            {
                // Jumps the appearance clip to its end so a popup sent to the background is not
                // left half-animated.
                _appearingAnimation[_appearingAnimation.clip.name].time = _appearingAnimation.clip.length;
            }

            DebugLogger.Log("Hide popup " + Type);
        }

        /// <summary>
        /// Вызывается когда попап становится актуальным и показывается на переднем плане.
        /// </summary>
        public override void Show()
        {
            base.Show();

            if (_appearingAnimation != null)
            {
                UIPanel uiPanel = GetComponentInChildren<UIPanel>();

                if (uiPanel != null)
                {
                    // If the popup comes back to the front while the appearance is still running,
                    // the panel is forced fully opaque.
                    uiPanel.alpha = 1;
                }
            }
        }

        /// <summary>
        /// Отключает аниматор от окна
        /// </summary>
        private IEnumerator WaitAnimation(Animation appearingAnimation)
        {
            _appearingAnimation = appearingAnimation;

            // Waits one clip length and then disables the Animation, so it no longer drives the
            // transform afterwards.
            yield return new WaitForSeconds(appearingAnimation.clip.length);

            appearingAnimation.enabled = false;

            _appearingAnimation = null;
        }

        private IEnumerator PlayDefaultAnimation()
        {
            var time = 0f;
            var scale0 = 0.94f;
            var scale1 = 0.98811f;
            var scale2 = 1.00f;
            var timeScale1 = 0.28f;

            var alpha0 = 0f;
            var alpha1 = 1f;
            var timeAlpha = 0.3f;

            var timeAnimation = 0.6f;
            transform.localScale = new Vector3(scale0, scale0, scale0);

            var uiPanel = GetComponentInChildren<UIPanel>();
            uiPanel.alpha = alpha0;

            // Alpha rises at 1/0.3 per second until time passes 0.3. Example: at 60 fps, deltaTime
            // is about 0.0167, so each frame adds about 0.056 and alpha reaches 1 after about 18
            // frames. Math.Min caps it at 1. The scale stays at scale0 for the whole 0.6 s.
            while (time < timeAnimation)
            {
                if (time <= timeAlpha)
                {
                    var delta = (alpha1 - alpha0) / timeAlpha * Time.deltaTime;
                    uiPanel.alpha = Math.Min(uiPanel.alpha + delta, alpha1);
                }
                time += Time.deltaTime;

                yield return null;
            }
            // The final values are set explicitly so the popup ends at full scale and full opacity
            // whatever the frame timing was.
            transform.localScale = new Vector3(scale2, scale2, scale2);
            uiPanel.alpha = alpha1;
        }

        /// <summary>
        /// Закрывает окно
        /// </summary>
        public virtual void Close()
        {
            // The order is unsubscribe, notify listeners, play the sound, then remove the element.
            UnitySingleton<LocalizationManager>.Instance.LanguageChanged -= OnLanguageChanged;

            if (OnClosePopup != null)
            {
                OnClosePopup();
            }

            if (ClipClosePopup != null)
            {
                UnitySingleton<AudioManager>.Instance.PlayPopupSound(ClipClosePopup);
            }
            else
            {
                UnitySingleton<AudioManager>.Instance.PlaySoundUi(UIAudioClipTypes.PopupClose);
            }

            UIManager.Instance.RemoveElement(this);
        }

        protected virtual void CloseWithoutEventRaising()
        {
            // Same teardown as Close, without the OnClosePopup event and without any sound.
            UnitySingleton<LocalizationManager>.Instance.LanguageChanged -= OnLanguageChanged;

            UIManager.Instance.RemoveElement(this);
        }

        /// <summary>
        /// Изменяет enable кнопок
        /// </summary>
        public virtual void BlockButtons(bool val)
        {
            // true disables every child UIButton, including inactive-state ones returned here, and
            // false enables them all.
            var buttons = GetComponentsInChildren<UIButton>();

            foreach (var button in buttons)
            {
                if (button != null)
                {
                    button.isEnabled = !val;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            ScalePopup();
        }

        /// <summary>
        /// Скейл попапа
        /// </summary>
        protected virtual void ScalePopup()
        {
            // Popups without a content object keep their authored scale.
            if (_content == null)
            {
                return;
            }

            // The content's current scale is multiplied by MinScale/ScaleX. Example: MinScale 0.75
            // and ScaleX 1.0 turn a scale of 1 into 0.75 on every axis.
            var scale = ScreenHelper.MinScale / ScreenHelper.ScaleX;
            _content.transform.localScale = new Vector3(_content.transform.localScale.x * scale,
                                                _content.transform.localScale.y * scale,
                                                _content.transform.localScale.z * scale);
        }

        public Vector3 GetContentScale()
        {
            // Requires _content to be assigned. ScalePopup tolerates a null _content, but this
            // method does not.
            return _content.transform.localScale;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnitySingleton<LocalizationManager>.Instance.LanguageChanged -= OnLanguageChanged;
        }

        private void SetCrysmassView()
        {
            // Each sprite is enabled exactly when the current platform build settings have
            // IsCrysmass set, and disabled otherwise.
            foreach (var sprite in crysmassprites)
                sprite.enabled = PlatformBuildSettings.Current.IsCrysmass;
        }
    }
}
