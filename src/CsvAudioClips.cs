using System.Text;
using UnityEngine;

public class CsvAudioClips : MonoBehaviour
{
    private AudioSource audio_source;

    public AudioClip[] audio_clips;

    private void Start()
    {
        audio_source = GetComponent<AudioSource>();
        audio_clips = Resources.LoadAll<AudioClip>("Audio/");
    }

    /// <summary>
    /// The name must be non-empty. Its first letter is lowercased to match the clip names. Every
    /// clip with exactly that name plays, and PlayOneShot lets them overlap.
    /// </summary>
    public void play_sound(string name_of_audioclip)
    {
        //For some reason, the case needs to be converted to match
        //the audio file names, which use a lowercase first letter.
        StringBuilder sb = new StringBuilder(name_of_audioclip);
        sb[0] = char.ToLower(sb[0]);
        name_of_audioclip = sb.ToString();

        //Loop through all the clips in the "audioclips" array and find the one that matches
        //the provided name_of_audioclip...
        for (int i = 0; i < audio_clips.Length; i++)
        {
            //When it matches, call "PlayOneShot()"
            if (audio_clips[i].name == name_of_audioclip)
            {
                audio_source.PlayOneShot(audio_clips[i], 1f);
            }
        }
    }
}
