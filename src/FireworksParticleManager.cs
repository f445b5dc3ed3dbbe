/*
 * Holds a global fireworks flag that is set off in every Start; ToggleFireworks flips it and swaps
 * the button sprite to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireworksParticleManager : MonoBehaviour
{
    public const string FIREWORKS_ENABLED_KEY = "FireworksEnabled";

    public static bool fireworksEnabled;

    [SerializeField]
    private Sprite offImage;

    [SerializeField]
    private Sprite onImage;

    [SerializeField]
    private Image buttonImage;

    private void Start()
    {
        fireworksEnabled = false;
    }

    public void ToggleFireworks()
    {
        fireworksEnabled = !fireworksEnabled;
        buttonImage.sprite = fireworksEnabled ? onImage : offImage;
    }
}
