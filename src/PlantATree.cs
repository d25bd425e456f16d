using UnityEngine;

/// <summary>
/// Planting a tree bought on the market: while its place is being chosen the free plant places
/// show their grids; the place the player picks gets the tree, and a cancel ends the choice.
/// Sits beside the TreePlantManager, whose plant places it uses.
/// </summary>
public class PlantATree : MonoBehaviour
{
    public static bool cancelPlantATree;
    TreePlantedInfo[] plantPlaces;

    void Start()
    {
        plantPlaces = GetComponent<TreePlantManager>().plantPlaces;
    }

    void Update()
    {
        if (cancelPlantATree)
        {
            cancelPlantATree = false;
            DataStorage.isSelectingPlantPosition = false;
            HideFreePlaces();
        }

        if (DataStorage.isSelectingPlantPosition)
        {
            foreach (TreePlantedInfo place in plantPlaces)
            {
                if (place.plantPlaceAvailable)
                {
                    place.selfObject.SetActive(true);
                    place.ActivatePlantPlace();
                }
            }
        }
    }

    // The place the player picks: the bought tree (its type as the market offer names it) is
    // planted there and saved.
    public void ClickOnPlantPlace(int placeIndex)
    {
        if (!DataStorage.isSelectingPlantPosition)
        {
            return;
        }
        DataStorage.isSelectingPlantPosition = false;
        DataStorage.treePlantedID = DataStorage.selectedMarketItemID;
        DataStorage.treePlantedPlaceIndex = placeIndex;
        plantPlaces[placeIndex].SetTreeType(DataStorage.treePlantedID);
        plantPlaces[placeIndex].PlantTreeOnPlace();
        MainSceneUI.plantingTree = true;
        DatabaseManager.createNewTree = true;
        HideFreePlaces();
    }

    void HideFreePlaces()
    {
        foreach (TreePlantedInfo place in plantPlaces)
        {
            if (place.plantPlaceAvailable)
            {
                place.DesactivatePlantPlace();
            }
        }
    }
}
