/*
 * Animates pop-up panels open and closed by scaling them with DOTween. Opening activates the panel
 * and grows it from zero; closing shrinks it and deactivates it once the shrink ends. Each call
 * first kills the panel's running tween, so a quick reopen cancels a pending deactivation.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Opens and closes the game's pop-up panels.
/// </summary>
public static class PanelToggle
{
    public enum TransformMode
    {
        Scale
    }

    private const float DURATION = 0.35f;

    public static void OpenPanel(Transform panel, TransformMode mode)
    {
        panel.DOKill();
        panel.gameObject.SetActive(true);
        switch (mode)
        {
            case TransformMode.Scale:
                panel.localScale = Vector3.zero;
                panel.DOScale(1f, DURATION).SetEase(Ease.OutBack);
                break;
        }
    }

    public static void ClosePanel(Transform panel, TransformMode mode)
    {
        panel.DOKill();
        switch (mode)
        {
            case TransformMode.Scale:
                panel.DOScale(0f, DURATION).SetEase(Ease.InBack).OnComplete(() => panel.gameObject.SetActive(false));
                break;
        }
    }
}
