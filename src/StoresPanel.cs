using UnityEngine;

/// <summary>
/// The store window: its parent panel, the market tab and the category panels.
/// </summary>
public class StoresPanel : MonoBehaviour
{
    public bool storePanelStatus;
    public GameObject storeParentPanel;

    public void EnableStorePanel()
    {
    }

    public void ClickOnChangeToMarketPanel()
    {
    }

    public void ChangeStoreCategoryPanel(int id)
    {
    }
}
