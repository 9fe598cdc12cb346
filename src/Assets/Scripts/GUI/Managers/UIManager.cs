using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.RootElements;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Managers
{
    /// <summary>
    /// Opens the game's UI elements and keeps the open ones in the order they opened, the last on
    /// top. An element is made from the prefab that UiConstants names for its type; its Type is set
    /// before its first frame. Opening a popup raises PopupOpened and closing it (RemoveElement)
    /// raises PopupClosed, with the popup's type, after the popup has left the list. Elements that a
    /// scene change destroyed leave the list.
    /// </summary>
    internal class UIManager : UnitySingleton<UIManager>
    {
        #region Nested types

        private class OpenElement
        {
            public UIContainerElement Element;

            /// <summary>
            /// False for an element opened as a part of the screen under it: its opening and closing
            /// are not told to the listeners.
            /// </summary>
            public bool IsPopup;
        }

        #endregion

        #region Fields

        private readonly List<OpenElement> _elements = new List<OpenElement>();

        #endregion

        #region Events

        public event Action<UIElementType> PopupOpened;

        public event Action<UIElementType> PopupClosed;

        #endregion

        #region Properties

        /// <summary>
        /// True while a popup is open, shown or hidden under another.
        /// </summary>
        public bool IsOpenedPopups
        {
            get { return OpenElements().Any(e => e.IsPopup); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Opens the element of the given type from its prefab and returns its component T.
        /// isModalWindow: it opens as a popup that takes the input from the screen under it; it
        /// counts in IsOpenedPopups and its opening and closing are raised (PopupOpened,
        /// PopupClosed). Otherwise it opens as a part of the screen under it.
        /// canvasAutoInstance: NGUI draws it on a layer of its own above the open elements; nothing
        /// is drawn here, so the layer changes nothing.
        /// openPopup: it shows at once; with false it stays hidden until its Show.
        /// </summary>
        public T CreateNewUIElement<T>(UIElementType type, bool isModalWindow = true, bool canvasAutoInstance = false, bool openPopup = true) where T : UIContainerElement
        {
            var prefab = Resources.Load(UiConstants.ElementsPrefabsPath + UiConstants.UiPrefabNames[type]);
            if (prefab == null)
            {
                DebugLogger.LogError("UIManager: no prefab for " + type);
                return null;
            }

            var element = Open(type, ((GameObject)Instantiate(prefab)).GetComponent<T>(), isModalWindow);
            if (!openPopup)
            {
                element.Hide();
            }
            return element;
        }

        /// <summary>
        /// Opens a popup as a child of another element: the new popup's Parent is that element.
        /// </summary>
        public T CreateNewUIElement<T>(UIElementType type, UIContainerElement parent, bool canvasAutoInstance) where T : PopupBase
        {
            var popup = CreateNewUIElement<T>(type, true, canvasAutoInstance);
            if (popup != null)
            {
                popup.Init(parent);
            }
            return popup;
        }

        /// <summary>
        /// Takes an element that its caller made into the open elements, on top.
        /// </summary>
        public T AddNewUIElement<T>(UIElementType type, T element) where T : UIContainerElement
        {
            return Open(type, element, false);
        }

        /// <summary>
        /// The open element of type T that opened last, or null.
        /// </summary>
        public T GetUiElement<T>() where T : UIContainerElement
        {
            return OpenElements().Select(e => e.Element).OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// The popup on top, shown or hidden, or null when no popup is open.
        /// </summary>
        public PopupBase GetTopPopup()
        {
            return OpenElements().Select(e => e.Element).OfType<PopupBase>().LastOrDefault();
        }

        /// <summary>
        /// The open loading bar, or null.
        /// </summary>
        public PopupBase GetLoadingPopup()
        {
            return OpenElements().Select(e => e.Element).OfType<PopupBase>().LastOrDefault(p => p.Type == UIElementType.LoadingBar);
        }

        /// <summary>
        /// Whether the popup shown on top is a T.
        /// </summary>
        public bool PopupShown<T>() where T : PopupBase
        {
            var top = GetTopPopup();
            return top is T && top.gameObject.activeSelf;
        }

        /// <summary>
        /// Closes the element: it leaves the open elements and is destroyed, and a popup's closing
        /// is raised. Null or an element not open is ignored.
        /// </summary>
        public void RemoveElement(UIContainerElement element)
        {
            var open = OpenElements().FirstOrDefault(e => e.Element == element);
            if (open == null)
            {
                return;
            }

            _elements.Remove(open);
            Destroy(element.gameObject);

            if (open.IsPopup && PopupClosed != null)
            {
                PopupClosed(element.Type);
            }
        }

        #endregion

        #region Private methods

        private T Open<T>(UIElementType type, T element, bool isPopup) where T : UIContainerElement
        {
            element.Type = type;
            _elements.Add(new OpenElement { Element = element, IsPopup = isPopup });

            DebugLogger.Log("UIManager: opened " + type);
            if (isPopup && PopupOpened != null)
            {
                PopupOpened(type);
            }
            return element;
        }

        /// <summary>
        /// The open elements in opening order, without those destroyed by a scene change.
        /// </summary>
        private List<OpenElement> OpenElements()
        {
            _elements.RemoveAll(e => e.Element == null);
            return _elements;
        }

        #endregion
    }
}
