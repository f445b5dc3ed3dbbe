/*
 * Slides the assigned panel to the target position, holds it for three real-time seconds, and
 * slides it back to this button's position. The showing flag ignores presses until the return
 * slide has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NetWorthButton : MonoBehaviour {
    public Transform panel;
    public Transform target;

    private bool showing;

    void Start() {
        showing = false;
    }

    public void ShowNetWorth() {
        if (showing) return;

        showing = true;
        StartCoroutine(Sequence());
    }

    private IEnumerator Sequence() {
        panel.DOMove(target.position, 0.5f);
        yield return new WaitForSecondsRealtime(3);
        panel.DOMove(transform.position, 0.5f);
        yield return new WaitForSecondsRealtime(0.5f);
        showing = false;
    }
}
