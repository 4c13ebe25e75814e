/*
 * Slider callbacks write each slider's value into an exposed parameter of one audio mixer, and a
 * quit button handler closes the application.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class changeAudioMixer : MonoBehaviour
{
    public AudioMixer Musik;
    public AudioMixer Player;
    public AudioMixer Soundefect;

    public Slider M;
    public Slider P;
    public Slider E;

    public void SetMusik()
    {
        Musik.SetFloat("MyExposedParam", M.value);
    }
    
    public void SetEfect()
    {
        // Uses slider P and the Player mixer, while SetPlayer uses slider E and the Soundefect
        // mixer.
        Player.SetFloat("musicVolEf",P.value);
    }
    
    public void SetPlayer()
    {
        Soundefect.SetFloat("musicVol",E.value);
    }

    public void OnQuitPressed()
    {
        Application.Quit();
    }
}
