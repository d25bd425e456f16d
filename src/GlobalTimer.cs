/*
 * Runs a once-per-second tick for the whole session and survives scene loads. While the player is
 * logged in and the dragon lives, it drains hunger and costs a heart when hunger runs out. It also
 * raises a save flag roughly every five minutes and refills energy by one point per 300 ticks.
 */
using UnityEngine;

public class GlobalTimer : MonoBehaviour
{

    void Awake()
    {
        InvokeRepeating("SecondTimer", 1f, 1f); //1s delay, repeat every 1s
        DontDestroyOnLoad(this.gameObject);
    }

    private void SecondTimer()
    {
        if (DataStorage.isLogged && !DataStorage.dragonIsDead)
        {
            DataStorage.secondsOnline++;
            //Hunger basica
            if (DataStorage.dragonHunger > 0)
            {
                DataStorage.dragonHunger -= 0.0008f;
            }
            if (DataStorage.dragonHunger > DataStorage.dragonMaxHungerPoints)
            {
                DataStorage.dragonHunger = DataStorage.dragonMaxHungerPoints;
            }
            // Hunger falls below zero only on a tick that starts between 0 and 0.0008. After a
            // lost heart it restarts at 0.1, which takes about 125 ticks to drain again.
            if (DataStorage.dragonHunger < 0)
            {
                DataStorage.dragonLives--;
                if (DataStorage.dragonLives <= 0)
                {
                    DataStorage.dragonStage = -1;
                    DataStorage.dragonIsDead = true;
                }
                DataStorage.dragonHunger = 0.1f;
                DataStorage.displayDragonLoseHeart = true;
                Debug.LogError("INDICE " + 3);
                DatabaseManager.saveDragonVitalsData = true;
            }
            //Fin Hunger basica

            //TIMER
            if (DataStorage.secondsTimer >= 300)
            {
                // The counter climbs to 300 and resets on the following tick, so
                // updateDragonVariables is set once every 301 ticks.
                DataStorage.secondsTimer = 0;
                DatabaseManager.updateDragonVariables = true;
            }
            else
            {
                DataStorage.secondsTimer++;
            }

            
            //END TIMER

            //Update energia
            if (DataStorage.energyFiveMinutesTimer > 300)
            {
                DataStorage.energyFiveMinutesTimer = 300;
            }
            if (DataStorage.energyFiveMinutesTimer < 0)
            {
                DataStorage.energyFiveMinutesTimer = 0;
            }
            if (DataStorage.dragonEnergy < 100)
            {
                DataStorage.energyFiveMinutesTimer++;
                // Shows the time left until the next point: a counter of 75 leaves 225 seconds,
                // which is 3 minutes and 45 seconds, giving "03:45".
                DataStorage.energyMinutesTimer = Mathf.Floor((300 - DataStorage.energyFiveMinutesTimer) / 60);
                DataStorage.energySecondsTimer = Mathf.RoundToInt((300 - DataStorage.energyFiveMinutesTimer) % 60);
                DataStorage.energyTimer = DataStorage.energyMinutesTimer.ToString("00") + ":" + DataStorage.energySecondsTimer.ToString("00");

                if (DataStorage.energyFiveMinutesTimer >= 300)
                {
                    DataStorage.energyFiveMinutesTimer = 0;
                    if (DataStorage.dragonEnergy < 100)
                    {
                        DataStorage.dragonEnergy += 1;
                    }
                    if (DataStorage.dragonEnergy > 100)
                    {
                        DataStorage.dragonEnergy = 100;
                    }
                }
            }
            else
            {
                // At full energy the counter is held at 0, so recharge starts a full 300 ticks
                // after energy drops.
                DataStorage.energyFiveMinutesTimer = 0;
            }
        }
    }
}
