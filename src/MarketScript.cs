using UnityEngine;

/// <summary>
/// The global market screen; reloaded after a purchase on it.
/// </summary>
public class MarketScript : MonoBehaviour
{
    public static MarketScript instance;

    void Awake()
    {
        instance = this;
    }

    public void ReloadWithWaitTime()
    {
    }
}
