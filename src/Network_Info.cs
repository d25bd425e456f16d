using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the DatabaseManager object: the connection alert window, and the check of the connection
/// that repeats each second while a player is logged in.
/// </summary>
public class Network_Info : MonoBehaviour
{
    public int on_Window;
    public Text descriptionWindow;
    public Text titleText;
    public Animator appear_anim;

    void Start()
    {
        InvokeRepeating("VerifyConnection", 1f, 1f);
    }

    // The Login scene checks on its own; in a session DatabaseManager asks the server each second.
    void VerifyConnection()
    {
        if (DataStorage.isLogged)
        {
            DataStorage.verifyInternetConnection = true;
        }
    }
}
