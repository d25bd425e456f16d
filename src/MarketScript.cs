using UnityEngine;

/// <summary>
/// The global market screen; after a purchase on it, it shows its loading panel for waitTime
/// seconds while the offers change, then is ready again.
/// </summary>
public class MarketScript : MonoBehaviour
{
    public static MarketScript instance;
    public GameObject loadingPanel;
    public float waitTime = 1f;

    void Awake()
    {
        instance = this;
    }

    public void ReloadWithWaitTime()
    {
        loadingPanel.SetActive(true);
        Invoke("Reload", waitTime);
    }

    void Reload()
    {
        loadingPanel.SetActive(false);
    }
}
