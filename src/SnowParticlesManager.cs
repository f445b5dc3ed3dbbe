/*
 * Toggles a snow particle system from a UI button, swapping the button sprite and publishing the
 * on or off state in the static snowEnabled flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnowParticlesManager : MonoBehaviour {
    private ParticleSystem snowParticles;
    private ParticleSystem.MainModule snowParticlesMain;

    public static bool snowEnabled;
    [SerializeField]
    private Sprite offImage;
    [SerializeField]
    private Sprite onImage;
    [SerializeField]
    private Image buttonImage;

    private void Start() {
        snowEnabled = false;
        snowParticles = GetComponent<ParticleSystem>();
        snowParticlesMain = snowParticles.main;
    }

    public void ParticleSwitch() {
        if (snowParticles.isPlaying) {
            buttonImage.sprite = offImage;
            // When turning snow off, simulating at 10 times normal speed lets particles already
            // falling finish quickly after emission stops.
            snowParticlesMain.simulationSpeed = 10f;
            snowParticles.Stop();
            snowEnabled = false;
        }
        else {
            buttonImage.sprite = onImage;
            snowParticlesMain.simulationSpeed = 1f;
            // Turning snow on restores normal speed and starts without prewarm, so the snow begins
            // from empty.
            snowParticlesMain.prewarm = false;
            snowParticles.Play();
            snowEnabled = true;
        }
    }
}
