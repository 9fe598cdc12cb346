// Stand-in for NGUI's UICamera: the component on a camera that sends the NGUI messages (OnClick,
// ...) to the objects under the touch. Here the host delivers those messages itself (`click`
// sends OnClick), so this keeps the layers the camera would send to and answers which camera
// handles the current event: the one set, else the camera of the first enabled UICamera, else
// the main camera.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    private static Camera _currentCamera;

    public LayerMask eventReceiverMask = new LayerMask { value = -1 };

    public static Camera currentCamera
    {
        get
        {
            if (_currentCamera != null)
            {
                return _currentCamera;
            }
            foreach (UICamera uiCamera in FindObjectsOfType<UICamera>())
            {
                Camera camera = uiCamera.GetComponent<Camera>();
                if (camera != null)
                {
                    return camera;
                }
            }
            return Camera.main;
        }
        set { _currentCamera = value; }
    }
}
