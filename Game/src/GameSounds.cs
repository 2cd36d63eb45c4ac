using UnityEngine;

//
// This class holds references to sounds to be played in the game, and provides
// an easy interface for playing the sounds.
//
// Users creating prefabs using this class should not expect to change sounds.
// After all, this is a sound event handler, which at leat in this game never
// needs to change.
//
// If you do find yourself needing to change the sound, you will probably just 
// want to change the assignment below, to a new (perhaps) AudioClip. 
//

public class GameSounds : MonoBehaviour
{
    public static GameSounds instance { get { return Singleton<GameSounds>.instance; } }
    
    /// vvvvv      Assign each sound for use here in this game      vvvvv
    public AudioClip barricadeSmash;
    public AudioClip jumpLanded;
    public AudioClip outOfBoundsBonk;
    public AudioClip gateCashHit;
    public AudioClip gateMultiplierHit;
    public AudioClip gateScoreHit;
    public AudioClip gamePaused;
    public AudioClip gameUnPaused;
    public AudioClip goalComplete;
    public AudioClip quickComboHit;
    public AudioClip quickComboLost;
    public AudioClip respawn;
    public AudioClip runCompleteBronze;
    public AudioClip runCompleteSilver;
    public AudioClip runCompleteGold;
    public AudioClip runStart;
    public AudioClip trickButtonPressed;
    public AudioClip trickInputConfirmed;
    public AudioClip trickNailed;
    
    ///  ^^^^^    Assign each sound for use here in this game      ^^^^^
    
    /// Generic call to:
    ///  (1) set the clip
    ///  (2) set the position accordingly
    ///  (3) set reasonable near and far distances
    ///  (4) set the volume
    public static void PlayClip(AudioClip clip)
    {
        if (clip)
        {
            SoundManager.data.clip = clip;
            SoundManager.data.pos = Camera.main.transform.position;
            SoundManager.data.minDistance = 499;
            SoundManager.data.maxDistance = 500;
            SoundManager.data.volume = 1;
            SoundManager.data.bypassFx = true;
            SoundManager.PlayOneShot();
        }
    }
}
