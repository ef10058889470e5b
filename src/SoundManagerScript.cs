using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// A script that is Handling all Audi Sources on its player and can have a level independent set.
/// </summary>
public class SoundManagerScript : MonoBehaviour
{
    /// <summary>
    /// A singelton instance reference.
    /// </summary>
    public static SoundManagerScript Instance { get; private set; }     // Give all SoundManagerScript references.

    private Slider soundSlider;                     // The slider value in the main scene for handling Sound volume.
    private float soundValue = 1.0f;                // The standart Soundvalue in the start.
    private List<AudioSource> audioSources = new List<AudioSource>();   // All current AudioSources gets the volume applied (initialized when the Manager joins a new scene).

    // Use this for initialization
    void Awake()
    {
        // The first manager survives scene loads; any copy brought in by a later scene destroys
        // itself.
        if (Instance == null)
            Instance = this;

        if (Instance != this)
        {
            Destroy(gameObject);                // Makes sure that it won't destroy this instance.
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);      // Makes sure that this object which contains the script wont be destroyed.
        }

        GetAllAudioSourcesInScene();            // Gets the AudioSources in the Scene and add them to a list.
    }
    /// <summary>
    /// Run after each scene load so new AudioSources in that scene get the current volume.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if (Instance == null)
            Instance = this;

        if (Instance != this)
        {
            Destroy(gameObject);                // Makes sure that it won't destroy this instance.
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);      // Makes sure that this object which contains the script wont be destroyed.
        }

        GetAllAudioSourcesInScene();            // Gets the AudioSources in the Scene and add them to a list.
    }
    /// <summary>
    /// Finds all AudioSources in the current scene and fill them in a list. If its the mainMenu its looking for a slider and changes its sound on it.
    /// </summary>
    private void GetAllAudioSourcesInScene()
    {
        // The slider is only looked up in scene 0 and only once; it must be named "SliderSound"
        // and be active there.
        if (SceneManager.GetActiveScene().buildIndex == 0 && soundSlider == null)      // Main Scene Settings.
        {
            soundSlider = GameObject.Find("SliderSound").GetComponent<Slider>();
            soundSlider.value = soundValue;
            // The listener reads the slider's value at call time, so the manager follows every
            // change.
            soundSlider.onValueChanged.AddListener(delegate { SetNewAudioVolume(soundSlider.value); });      // Adding listener to set the sound volume.
        }

        // The list is rebuilt for each scene, so sources from unloaded scenes are dropped; sources
        // created later must be added with AddSound.
        audioSources = FindObjectsOfType<AudioSource>().ToList();     // Filling the list.

        SetSoundVolume();                                             // Applying the current sound setting to all audio sources additionally.
    }
    /// <summary>
    /// Sets the volume of all audio sources the current soundvalue from the Manager.
    /// </summary>
    private void SetSoundVolume()
    {
        foreach (AudioSource audio in audioSources)
        {
            audio.volume = soundValue;
        }
    }

    #region Public Functions
    /// <summary>
    /// Adds Audiosource to list after its adding a sound. So it can have the changes to the sound value.
    /// </summary>
    public void AddSound(AudioSource _audio)
    {
        // The volume is set before adding, so a new source plays at the current volume right away.
        _audio.volume = soundValue;
        audioSources.Add(_audio);
    }
    /// <summary>
    /// A set function to change the current sound value in the Manager. Applys it to all audio sources.
    /// </summary>
    public void SetNewAudioVolume(float _value)
    {
        // The value is stored as it comes; the slider decides the range.
        soundValue = _value;

        SetSoundVolume();
    }

    #endregion Public Functions


}
