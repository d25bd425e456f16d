using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Splashscreen_Trans : MonoBehaviour
{
    public Text gameTitle;

    [Space(10)]
    [Header("Login Panel")]
    public Text loginTitle;
    public Text loginUsernamePlaceholder, loginPasswordPlaceholder;
    public Text forgotPasswordTitle, rememberPasswordTitle, loginButtonTitle, loginErrorDisplay;
    public Text dontHaveAccountTitle;

    // Use this for initialization
    void Start()
    {
        // Each label is wrapped in rich-text color tags, so every DataStorage color string must be
        // a color Unity rich text accepts, such as a name or a #RRGGBBAA value.
        gameTitle.text = "<color=" + DataStorage.headlinesColor + ">Dragon Raiser</color>";

        loginTitle.text = "<color=" + DataStorage.headlinesColor + ">LOG IN</color>";

        loginUsernamePlaceholder.text = "<color=" + DataStorage.normalColor + ">Username</color>";
        loginPasswordPlaceholder.text = "<color=" + DataStorage.normalColor + ">Password</color>";
        forgotPasswordTitle.text = "<color=" + DataStorage.specialColor + ">Forgot your password?</color>";
        rememberPasswordTitle.text = "<color=" + DataStorage.specialColor + ">Remember Password</color>";
        loginButtonTitle.text = "<color=" + DataStorage.normalColor + ">Login</color>";
        // The error line stays blank until SetErrorOnLogin writes to it.
        loginErrorDisplay.text = string.Empty;
        dontHaveAccountTitle.text = "<color=" + DataStorage.specialColor + ">Don't have an account?</color>";
    }

    //Login errors
    public void SetErrorOnLogin(int errorType)
    {
        // Only errorType 0 has a message. Any other value leaves the current text unchanged.
        if (errorType == 0)
        {
            loginErrorDisplay.text = "<color=" + DataStorage.specialColor + ">username input cannot be empty</color>";
        }
    }
}
