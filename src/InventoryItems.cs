using UnityEngine;

/// <summary>
/// The inventory panel: its animator, its content panel and the requests raised for it.
/// </summary>
public class InventoryItems : MonoBehaviour
{
    public Animator inventoryAnimator;
    public GameObject inventoryContentPanel;

    public static bool inventoryPanelStatus;
    public static bool plantTreeOnPlace;
}
