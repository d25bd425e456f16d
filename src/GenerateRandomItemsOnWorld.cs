/*
 * Scatters random pickups when the scene starts if DataStorage allows it, and otherwise just hides
 * its own object. Each mushroom spot either receives a random mushroom prefab, parented to it with
 * its PickUpMushroom ID set to the prefab index, or is hidden. Up to five crystal stones are
 * dropped at random positions.
 */
using UnityEngine;

public class GenerateRandomItemsOnWorld : MonoBehaviour
{
    public GameObject thisGO;
    public GameObject[] crystalStones;
    public GameObject[] mushrooms;
    public GameObject[] mushroomGrownPlace;
    int mushroomIndex;
    // Start is called before the first frame update
    void Start()
    {
        if (DataStorage.allowRandomSpawnInWorld)
        {
            InstantiateRandomCrystalStones();
            InstantiateMushrooms();
        }
        else
        {
            thisGO.SetActive(false);
        }
    }

    void InstantiateMushrooms()
    {
        for (int i = 0; i < mushroomGrownPlace.Length; i++)
        {
            // The integer range is 0 to 100, so 11 of 101 values pass, about an 11% chance per
            // spot; the crystal roll below passes 21 of 101, about 21%.
            if (Random.Range(0, 101) >= 90)
            {
                mushroomIndex = Random.Range(0, mushrooms.Length);
                GameObject mushroom = Instantiate(mushrooms[mushroomIndex], mushroomGrownPlace[i].transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
                mushroom.transform.parent = mushroomGrownPlace[i].transform;
                mushroomGrownPlace[i].GetComponent<PickUpMushroom>().mushroomID = mushroomIndex;
            }
            else
            {
                mushroomGrownPlace[i].SetActive(false);
            }
        }
    }

    void InstantiateRandomCrystalStones()
    {
        for (int i = 0; i < 5; i++)
        {
            if (Random.Range(0, 101) >= 80)
            {
                Instantiate(crystalStones[Random.Range(0, crystalStones.Length)], new Vector3(Random.Range(-15, 13.5f), 12, Random.Range(-15, 12.5f)), Quaternion.Euler(new Vector3(0, 0, 0)));
            }
        }
    }
}
