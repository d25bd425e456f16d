/*
 * Rejects dragon names and usernames that contain any entry of a list of restricted substrings,
 * compared after lowercasing. A dragon-name check is requested by setting validateDragonName. The
 * next Update runs it, stores the answer in validateNameResponse and then sets validateStatus so
 * the caller knows a result is ready. ValidateUsername applies the same test and returns the
 * answer directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonNameValidator : MonoBehaviour
{
    public GameObject thisGO;
    public static bool validateNameResponse;
    public static bool validateStatus;
    public static bool validateDragonName;
    string lowerName;
    /// <summary>
    /// Filled in Start; before Start runs the list is empty and every name passes.
    /// </summary>
    List<string> nameRestrictions = new List<string>();

    void Start()
    {
        nameRestrictions.Add("error");
        nameRestrictions.Add("pussy");
        nameRestrictions.Add("shit");
        nameRestrictions.Add("nigga");
        nameRestrictions.Add("puto");
        nameRestrictions.Add("joto");
        nameRestrictions.Add("gay");
        nameRestrictions.Add("basura");
        nameRestrictions.Add("fuck");
        nameRestrictions.Add("screw");
        nameRestrictions.Add("tits");
        nameRestrictions.Add("fuck");
        if (DataStorage.dragonStage > 0)
        {
            thisGO.SetActive(false);
        }
    }


    void Update()
    {
        if (validateDragonName)
        {
            ValidateNameForDragon();
        }
    }

    public void ValidateNameForDragon()
    {
        validateDragonName = false;
        validateNameResponse = true;
        lowerName = DataStorage.dragonName.ToLower();
        for (int i = 0; i < nameRestrictions.Count; i++)
        {
            // Substring match: 'MyErrorDragon' lowercases to 'myerrordragon', which contains
            // 'error', so it is rejected.
            if (lowerName.Contains(nameRestrictions[i]))
            {
                validateNameResponse = false;
            }
        }
        validateStatus = true;
    }

    public void DisableScript()
    {
        thisGO.SetActive(false);
    }

    public bool ValidateUsername(string username)
    {
        bool resp = true;
        lowerName = username.ToLower();
        for (int i = 0; i < nameRestrictions.Count; i++)
        {
            if (lowerName.Contains(nameRestrictions[i]))
            {
                resp = false;
            }
        }
        return resp;
    }
}
