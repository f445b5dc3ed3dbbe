using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using NotificationSamples;

/// <summary>
/// Settings panel: music, sound, blacksmith control, notifications and language.
/// </summary>
public class SettingsMenu : MonoBehaviour {

    public static bool music;
    public static bool sound;
    public static bool bsControl;
    public static bool notificationsAllowed;

    /// <summary>
    /// True once the settings have been set from the save.
    /// </summary>
    public static bool setupDone;

    [SerializeField]
    private Image musicImage;

    [SerializeField]
    private Image soundImage;

    [SerializeField]
    private Image bsControlImage;

    [SerializeField]
    private Image notificationsImage;

    [SerializeField]
    private Sprite onImage;

    [SerializeField]
    private Sprite offImage;

    private void Awake() {
        setupDone = false;
    }

    private void Start() {
        // A new game has no saved settings yet: music, sound and notifications are on, the blacksmith walks by himself.
        bool newGame = !SaveManager.HasKey("Gold") && !SaveManager.HasKey("prestige_load");

        music = newGame || SaveManager.HasKey("MusicSet");
        sound = newGame || SaveManager.HasKey("SoundSet");
        bsControl = SaveManager.HasKey("BlacksmithControlSet");
        notificationsAllowed = newGame || SaveManager.HasKey("NotificationsAllowedSet");

        AudioManager.instance.MuteMusic(!music, false);
        AudioManager.instance.MuteSound(!sound);

        StartCoroutine(RestoreFireworksAndSnow());

        RefreshImages();
        setupDone = true;
    }

    /// <summary>
    /// Turns the saved fireworks and snow back on once their managers have started (they start them off).
    /// </summary>
    private IEnumerator RestoreFireworksAndSnow() {
        yield return null;
        FireworksParticleManager fireworks = FindObjectOfType<FireworksParticleManager>();
        if (fireworks != null && SaveManager.GetString(FireworksParticleManager.FIREWORKS_ENABLED_KEY) == "true" && !FireworksParticleManager.fireworksEnabled) {
            fireworks.ToggleFireworks();
        }
        SnowParticlesManager snow = FindObjectOfType<SnowParticlesManager>();
        if (snow != null && SaveManager.GetString("SnowEnabled") == "true" && !SnowParticlesManager.snowEnabled) {
            snow.ParticleSwitch();
        }
    }

    public void SwitchMusic() {
        music = !music;
        AudioManager.instance.MuteMusic(!music);
        RefreshImages();
    }

    public void SwitchSound() {
        sound = !sound;
        AudioManager.instance.MuteSound(!sound);
        RefreshImages();
    }

    public void SwitchBlacksmithControl() {
        bsControl = !bsControl;
        SmithManager.Instance.SwitchControl(bsControl);
        RefreshImages();
    }

    public void SwitchNotifications() {
        notificationsAllowed = !notificationsAllowed;
        if (!notificationsAllowed) {
            NotificationHandler.CancelAllNotifications();
        }
        RefreshImages();
    }

    /// <summary>
    /// Sets the game's language and translates the texts made by the scripts.
    /// </summary>
    public void ChangeLanguage(string language) {
        LocalizationText.SetLanguage(language);
        GameManager.Instance.ChangePerksLanguage();
        GameManager.Instance.ChangePowerUpsLanguage();
        MissionManager.Instance.OnChangeLanguage();
        for (int i = 0; i < MissionManager.MISSIONS_NUMBER; i++) {
            MissionManager.Instance.RefreshMissionInfo(i, true);
        }
    }

    private void RefreshImages() {
        musicImage.sprite = music ? onImage : offImage;
        soundImage.sprite = sound ? onImage : offImage;
        bsControlImage.sprite = bsControl ? onImage : offImage;
        notificationsImage.sprite = notificationsAllowed ? onImage : offImage;
    }
}
