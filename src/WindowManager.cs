using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The news and account window state the DatabaseManager writes.
/// </summary>
public class WindowManager : MonoBehaviour
{
    public int counterForNewsLoadAttempt;
    public bool continueWithResult;
    public Text titleText;
    public string randomUsernameCreated;
}
