/*
 * Makes the child named "default" bounce and wobble by a random amount when the player touches
 * this object. The handler is subscribed only while the component is enabled. The _animating flag
 * blocks a new animation until the position punch completes and puts the child back at its start
 * position.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public class AnimateObject : MonoBehaviour
{
    bool _animating = false;
    Transform _child;

    void OnEnable()
    {
        TouchManager.OnPlayerTouch += TouchManager_OnPlayerTouch;
        _child = transform.Find("default");
    }

    void OnDisable()
    {
        TouchManager.OnPlayerTouch -= TouchManager_OnPlayerTouch;
    }

    void TouchManager_OnPlayerTouch(Transform touchedTransform, bool isOverUI)
    {
        if (touchedTransform == transform && !_animating && _child != null)
        {
            //animate
            Vector3 startPosition = _child.position;

            _animating = true;
            float timer = Random.Range(0.3f, 0.7f);
            _child.DOPunchPosition(new Vector3(0, Random.Range(0.2f, 0.5f), 0),
                timer, Random.Range(2, 6), Random.Range(1f, 2f)).OnComplete(() =>
            {
                _animating = false;
                _child.position = startPosition;
            });

            // The rotation punch does not touch the flag, but it uses the same timer so that it
            // ends together with the position punch.
            _child.DOPunchRotation(new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f), Random.Range(-10f, 10f)), timer,
                Random.Range(2, 6), Random.Range(2, 6));
        }
    }
}
