using UnityEngine;

/// <summary>
/// Sound requests raised by the game scripts: each flag plays its clip once. There is no audio
/// output here, so playing a clip logs its name.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static bool dragonLevelUpAudioEnableAudio;
    public static bool itemBoughtAudioEnableAudio;
    public static bool itemUsedFromInventoryEnableAudio;

    void Update()
    {
        if (dragonLevelUpAudioEnableAudio)
        {
            dragonLevelUpAudioEnableAudio = false;
            Debug.Log("Play sound DragonLevelUp");
        }
        if (itemBoughtAudioEnableAudio)
        {
            itemBoughtAudioEnableAudio = false;
            Debug.Log("Play sound ItemBought");
        }
        if (itemUsedFromInventoryEnableAudio)
        {
            itemUsedFromInventoryEnableAudio = false;
            Debug.Log("Play sound ItemUsedFromInventory");
        }
    }
}
