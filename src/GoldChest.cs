/*
 * Shows a gold pile sized to the player's coin total and, when the player is near, a canvas with
 * the exact count. VerifyGoldAmount runs once in Start and then every second. It finds the
 * Player-tagged object on its first call and measures distance from the next call on.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldChest : MonoBehaviour
{
    int goldRangeId;
    int oldGoldRangeId;
    public GameObject[] goldAmountGO;
    public GameObject chestCoinsCanvas;
    public Text chestUserCoins;
    public GameObject dragonPlayer;
    float distance;

    void Start()
    {
        distance = 100f;
        goldRangeId = -1;
        // Starting the two ids at different values forces the first call to switch on a pile.
        oldGoldRangeId = -2;
        VerifyGoldAmount();
        InvokeRepeating("VerifyGoldAmount", 1f, 1f);
    }
    public void VerifyGoldAmount()
    {
        if(dragonPlayer == null)
        {
            dragonPlayer = GameObject.FindGameObjectWithTag("Player");
        }
        else
        {
            distance = (Vector3.Distance(dragonPlayer.transform.position, this.transform.position));
        }

        if (distance >= 5f)
        {
            chestCoinsCanvas.SetActive(false);
        }
        else
        {
            chestUserCoins.text = DataStorage.userCoins.ToString();
            chestCoinsCanvas.SetActive(true);
        }

        // Bands: up to 10 coins gives 0, above 10 and below 100 gives 1, 100 to below 200 gives 2,
        // 200 to below 500 gives 3, and 500 or more gives 4. For example, 150 coins shows pile 2,
        // so goldAmountGO needs five entries.
        if (DataStorage.userCoins <= 10)
        {
            goldRangeId = 0;
        }
        else if (DataStorage.userCoins > 10 && DataStorage.userCoins < 100)
        {
            goldRangeId = 1;
        }
        else if (DataStorage.userCoins >= 100 && DataStorage.userCoins < 200)
        {
            goldRangeId = 2;
        }
        else if (DataStorage.userCoins >= 200 && DataStorage.userCoins < 500)
        {
            goldRangeId = 3;
        }
        else if (DataStorage.userCoins >= 500)
        {
            goldRangeId = 4;
        }
        if (goldRangeId != oldGoldRangeId)
        {
            for (int i = 0; i < goldAmountGO.Length; i++)
                goldAmountGO[i].SetActive(false);
            oldGoldRangeId = goldRangeId;
            goldAmountGO[oldGoldRangeId].SetActive(true);
        }
    }

}
