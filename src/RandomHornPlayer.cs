/*
 * Plays a randomly chosen clip from HornSounds through the attached AudioSource at start and on
 * later requests. Requests are ignored while a clip is still playing.
 */
using UnityEngine;

public class RandomHornPlayer: MonoBehaviour
{
    public AudioClip[] HornSounds; 
    private AudioSource _hornPlayer;
    private int _maxIndex;
    
    private void Start()
    {
        _hornPlayer = GetComponent<AudioSource>();
        _maxIndex = HornSounds.Length;
        PlayRandomSound();
    }

    public void PlayRandomSound()
    {
        if (!_hornPlayer.isPlaying)
        {
            // The integer Range excludes its upper bound, so idx covers every clip index.
            int idx = Random.Range(0, _maxIndex);
            _hornPlayer.clip = HornSounds[idx];
            _hornPlayer.Play();
        }
    }
}
