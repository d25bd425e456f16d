using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The account panel that shows the created guest username.
/// </summary>
public class RegisterAd : MonoBehaviour
{
    public Text usrname;
}
