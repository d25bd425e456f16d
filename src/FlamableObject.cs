/*
 * Tracks whether an object is on fire and drives its fire and smoke objects. A request through the
 * changeStatus flag or through VerifyStatus toggles burning. Ignition schedules smoke half a
 * second later and a burn-out after fireLife seconds, and every way back to not burning restores
 * resistance to its maximum.
 */
using UnityEngine;

public class FlamableObject : MonoBehaviour
{
    public float maxFlamableResitance;
    public float flamableResitance;
    public bool changeStatus;
    public bool status;
    public GameObject fireGo;
    public GameObject smokeGO;
    public float fireLife;

    // Start is called before the first frame update
    private void Start()
    {
        flamableResitance = maxFlamableResitance;
        fireGo.SetActive(status);
        if (status)
        {
            Invoke("EnableSmoke", 0.5f);
        }
        else
        {
            smokeGO.SetActive(false);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (changeStatus)
        {
            ChangeFlamableStatus();
        }
    }

    private void ChangeFlamableStatus()
    {
        changeStatus = false;
        status = !status;
        fireGo.SetActive(status);
        if (status)
        {
            Invoke("EnableSmoke", 0.5f);
            // Invoke finds these methods by their name strings, so renaming them stops the calls
            // without any compile error.
            Invoke("DisableFire", fireLife);
            DataStorage.userProfilePoints++;
        }
        else
        {
            smokeGO.SetActive(false);
            flamableResitance = maxFlamableResitance;
        }
    }

    private void EnableSmoke()
    {
        smokeGO.SetActive(true);
    }

    public void VerifyStatus()
    {
        // Ignites only once resistance is at or below zero and the object is not already burning,
        // so repeated calls do nothing while it is lit.
        if (flamableResitance <= 0 && !status)
        {
            ChangeFlamableStatus();
        }
    }

    private void DisableFire()
    {
        status = false;
        fireGo.SetActive(false);
        Invoke("DisableSmoke", 0.5f);
        flamableResitance = maxFlamableResitance;
    }

    private void DisableSmoke()
    {
        smokeGO.SetActive(false);
    }
}
