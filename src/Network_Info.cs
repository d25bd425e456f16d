using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the DatabaseManager object: the connection alert window.
/// </summary>
public class Network_Info : MonoBehaviour
{
    public int on_Window;
    public Text descriptionWindow;
    public Text titleText;
    public Animator appear_anim;
}
