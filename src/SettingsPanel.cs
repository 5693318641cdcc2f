/*
 * Settings screen for music, sound effects, touch-or-tilt control, player name and the sign-in
 * button. The toggle buttons change AudioManager or GameLogicManager directly and repaint their
 * cached button images, green for on and red for off. The name field writes to GameLogicManager
 * when editing ends. Closing the panel saves everything through PlayerDataLogic. Name editing and
 * the connect button appear only in the MainMenu scene.
 */
using IberianSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsPanel : Panel
{
    public Button musicButton;
    public Button fXButton;
    public Button touchButton;
    public Button tiltButton;

    public Button connectButton;
    public GameObject changeNamePanel;
    
    public Text connectButtonText;
    public InputField playerName;

    /// <summary>
    /// Images cached once in Awake so each status update only has to recolor them.
    /// </summary>
    private Image musicImageButton;
    private Image fXImageButton;
    private Image touchImageButton;
    private Image tiltImageButton;

    public void Awake()
    {
        musicImageButton = musicButton.GetComponent<Image>();
        fXImageButton = fXButton.GetComponent<Image>();
        touchImageButton = touchButton.GetComponent<Image>();
        tiltImageButton = tiltButton.GetComponent<Image>();
        
        // Initial label; Update replaces it once the identity is no longer a guest.
        connectButtonText.text = LanguageManager.GetTranslatedText("ConnecWithGooglePlay");
    }

    public void OnEnable()
    {
        UpdateVolumeStatus();
        UpdateTouchOrTiltStatus();

        if (playerName)
        {
            // Added on every enable and removed in OnDisable, so reopening the panel does not
            // stack duplicate handlers.
            playerName.onEndEdit.AddListener(a => { SetPlayerNameFromInputField(); });
        }

        playerName.text = Singleton<GameLogicManager>.Instance.playerName;

        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            changeNamePanel.SetActive(false);
            connectButton.gameObject.SetActive(false);
        }
        else
        {
            changeNamePanel.SetActive(true);
            connectButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The only Save in this panel: toggles and name edits change manager state immediately but are
    /// written out when the panel closes.
    /// </summary>
    public void OnDisable()
    {
        if (playerName)
        {
            playerName.onEndEdit.RemoveAllListeners();
        }

        Singleton<PlayerDataLogic>.Instance.Save();
    }

    public void Update()
    {
        // Polled every frame, so connecting is offered only while the identity is a guest.
        connectButton.interactable = Singleton<IdentityManager>.Instance.IsGuest;

        if (!connectButton.interactable)
        {
            connectButtonText.text = LanguageManager.GetTranslatedText("Connected");
        }
    }

    public void UpdateVolumeStatus()
    {
        if (Singleton<AudioManager>.Instance.AudioMusic)
            musicImageButton.color = Color.green;
        else
            musicImageButton.color = Color.red;

        if (Singleton<AudioManager>.Instance.AudioFX)
            fXImageButton.color = Color.green;
        else
            fXImageButton.color = Color.red;
    }

    public void UpdateTouchOrTiltStatus()
    {
        // Touch and tilt are exclusive, so one button is green and the other red.
        if (Singleton<GameLogicManager>.Instance.TouchOrTilt)
        {
            touchImageButton.color = Color.green;
            tiltImageButton.color = Color.red;
        }
        else
        {
            touchImageButton.color = Color.red;
            tiltImageButton.color = Color.green;
        }
    }

    public void ChangeFXStatus()
    {
        Singleton<AudioManager>.Instance.AudioFX = !Singleton<AudioManager>.Instance.AudioFX;
        UpdateVolumeStatus();
    }

    public void ChangeMusicStatus()
    {
        Singleton<AudioManager>.Instance.AudioMusic = !Singleton<AudioManager>.Instance.AudioMusic;
        UpdateVolumeStatus();
    }

    public void SetToTouch()
    {
        Singleton<GameLogicManager>.Instance.TouchOrTilt = true;
        UpdateTouchOrTiltStatus();
    }

    public void SetToTilt()
    {
        Singleton<GameLogicManager>.Instance.TouchOrTilt = false;
        UpdateTouchOrTiltStatus();
    }

    private void SetPlayerNameFromInputField()
    {
        Singleton<GameLogicManager>.Instance.playerName = playerName.text;
    }


    /// <summary>
    /// The loading panel is opened before the switch starts.
    /// </summary>
    public void SwitchToAuth()
    {
        OpenPanel(typeof(LoadingPanel));
        Singleton<SwitchToAuthManager>.Instance.Switch();
    }
}
