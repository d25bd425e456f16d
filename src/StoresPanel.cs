using UnityEngine;

/// <summary>
/// The store window: its parent panel, the store and market tabs and the category panels.
/// </summary>
public class StoresPanel : MonoBehaviour
{
    public bool storePanelStatus;
    public GameObject storeParentPanel;
    public GameObject storePanel;
    public GameObject marketPanel;
    public GameObject[] storeCategoryPanels;

    // Toggles the store like the main UI's panel buttons; a caller clears the status first to open it.
    public void EnableStorePanel()
    {
        storePanelStatus = !storePanelStatus;
        storePanel.SetActive(storePanelStatus);
        marketPanel.SetActive(false);
    }

    public void ClickOnChangeToMarketPanel()
    {
        storePanel.SetActive(false);
        marketPanel.SetActive(true);
    }

    public void ChangeStoreCategoryPanel(int id)
    {
        for (int a = 0; a < storeCategoryPanels.Length; a++)
        {
            storeCategoryPanels[a].SetActive(a == id);
        }
    }
}
