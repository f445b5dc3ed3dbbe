/*
 * Each frame, casts a ray from the main camera through every touch that began this frame and
 * raises the static OnPlayerTouch event with the transform of the nearest collider hit and whether
 * that finger is over UI; a touch that hits no collider raises nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tells the listeners which object a touch began on.
/// </summary>
public class TouchManager : MonoBehaviour
{
    public delegate void PlayerTouch(Transform touchedTransform, bool isOverUI);

    public static event PlayerTouch OnPlayerTouch;

    private void Update()
    {
        if (OnPlayerTouch == null || Camera.main == null)
        {
            return;
        }

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase != TouchPhase.Began)
            {
                continue;
            }

            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            if (Physics.Raycast(ray, out hit))
            {
                OnPlayerTouch(hit.transform, EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(touch.fingerId));
            }
        }
    }
}
