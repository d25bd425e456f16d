using UnityEngine;

/// <summary>
/// Sound requests raised by the game scripts.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static bool dragonLevelUpAudioEnableAudio;
    public static bool itemBoughtAudioEnableAudio;
    public static bool itemUsedFromInventoryEnableAudio;
}
