using UnityEngine;

public class PlaySounds : MonoBehaviour
{
    // One clip for each GameData.SoundType, in its order.
    public AudioClip[] clips;

    public void playSound(GameData.SoundType type)
    {
        GetComponent<AudioSource>().PlayOneShot(clips[(int)type]);
    }
}
