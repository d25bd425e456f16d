/*
 * Runs one ring of a flying course. After StartResize it waits five seconds, then shrinks its x
 * and z scale by 0.3 each second, four times, and resets on the next tick. A reset, whether from
 * timing out or from the player flying through, restores a fixed size, activates and starts
 * nextTarget, and hides this ring, so the rings form a chain.
 */
using UnityEngine;

public class FlyTarget : MonoBehaviour
{
    public GameObject thisGO;
    public int points;
    Vector3 currentSize;
    Vector3 newSize;
    int times;
    public bool startResize;
    public GameObject nextTarget;
    public FlyTarget nextTargetScript;
    public bool alreadyPassed;
    Vector3 realSize = new Vector3(1.56908f, 0.109855f, 1.56908f);

    // Start is called before the first frame update
    void Start()
    {
        currentSize = this.transform.localScale;
    }

    public void StartResize()
    {
        Invoke("Resize",5f);
    }

    void Resize()
    {
        if(times < 4)
        {
            Debug.Log("NEW SIZE");
            // Four shrinks take 1.2 off x and z, for example from 1.5 down to 0.3, before the
            // fifth call resets.
            newSize = new Vector3(currentSize.x - 0.3f, currentSize.y, currentSize.z - 0.3f);
            currentSize = newSize;
            thisGO.transform.localScale = currentSize;
            times += 1;
            Invoke("Resize",1f);
        }
        else
        {
            Restart();
        }
    }

    void Restart()
    {
        Debug.Log("RESTART");
        // Cancels a pending Resize so that a ring passed early stops shrinking.
        CancelInvoke("Resize");
        times = 0;
        currentSize = realSize;
        thisGO.transform.localScale = currentSize;
        if (nextTarget != null)
        {
            nextTarget.SetActive(true);
            nextTargetScript.StartResize();
        }
        Invoke("Restarted",2f);
        thisGO.SetActive(false);
    }

    void Restarted()
    {
        Debug.Log("RESTARTED");
        alreadyPassed = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // Ignores repeat triggers until Restarted clears the flag two seconds after a reset.
        if (alreadyPassed)
        {
            return;
        }
        if(other.tag == "Player")
        {
            alreadyPassed = true;
            AddCoins();
            Debug.Log("ALERT");
            Restart();
        }
    }

    void AddCoins()
    {
        Debug.LogError("ADD COINS " + points);
    }
}
