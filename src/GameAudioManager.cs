/*
 * Holds the game's sound toggle and plays one-shot effects. The on/off state is stored in
 * PlayerPrefs under soundOn and loaded in Start. It is mirrored into both the toggle icon and the
 * mute flag of the in-game AudioSource. Each effect gets its own temporary GameObject and
 * AudioSource, so overlapping effects do not cut each other off.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(AudioSource))]
public class GameAudioManager : MonoBehaviour
{
    private bool soundOn = true;

    public Sprite soundOnSprite;
    public Sprite soundOffSprite;
    public Image soundIcon;
    private AudioSource audio;

    public AudioClip buttonClickClip;
    public AudioClip hitClip;
    public AudioClip shootClip;
    public AudioClip winClip;
    public AudioClip loseClip;
    
    public  AudioSource inGameAudio;


    /// <summary>
    /// Set in Awake, so other components can use it from their Start. It holds the last instance
    /// that awoke.
    /// </summary>
    public static GameAudioManager Instance { get; set; }

    private void Awake()
    {
        Debug.Log("GameAudioManager_Awake==========");
        Instance = this;
    }

    void Start()
    {
        Debug.Log("GameAudioManager_Start==========");
        audio = GetComponent<AudioSource>();
        if (PlayerPrefs.HasKey("soundOn"))
        {
            // Without a stored key the default on state stands. Any stored value above 0 means on.
            soundOn = PlayerPrefs.GetInt("soundOn") > 0;
        }

        UpdateSoundIcon();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void UpdateSoundIcon()
    {
        soundIcon.sprite = soundOn ? soundOnSprite : soundOffSprite;
        inGameAudio.mute = !soundOn;
    }

    public void toggleSound()
    {
        Debug.Log("GameAudioManager_toggleSound==========");
        soundOn = !soundOn;
        PlayerPrefs.SetInt("soundOn", soundOn ? 1 : 0);
        UpdateSoundIcon();
    }


    public void playNewAudio(AudioClip clip)
    {
        Debug.Log("GameAudioManager_playNewAudio==========");
        // With sound off nothing is created, so muted calls leave no objects behind.
        if (!soundOn)
        {
            return;
        }

        GameObject gameObject = new GameObject("Audio_" + clip.name);
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.playOnAwake=true;
        audioSource.Play();
        // The object lives one second past the clip length before being destroyed, e.g. 3.2 s for
        // a 2.2 s clip.
        Destroy(gameObject, clip.length+1);
    }

    public void playButtonAudio()
    {
        Debug.Log("GameAudioManager_playButtonAudio==========");
        // Each play helper skips a clip left unassigned instead of passing null on.
        if (buttonClickClip != null)
        {
            playNewAudio(buttonClickClip);
        }
    }
    public void playHitAudio()
    {
        Debug.Log("GameAudioManager_playHitAudio==========");
        if (hitClip != null)
        {
            playNewAudio(hitClip);
        }
    }
    public void playShootAudio()
    {
        Debug.Log("GameAudioManager_playShootAudio==========");
        if (shootClip != null)
        {
            playNewAudio(shootClip);
        }
    }
    
    public void playWinClip()
    {
        Debug.Log("GameAudioManager_playWinClip==========");
        if (winClip != null)
        {
            playNewAudio(winClip);
        }
    }
    
    public void playLoseClip()
    {
        Debug.Log("GameAudioManager_playLoseClip==========");
        if (loseClip != null)
        {
            playNewAudio(loseClip);
        }
    }
}
