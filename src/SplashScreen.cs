using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The login screen's controller (Splashscreen_Trans holds its labels): logs in with the entered
/// username and password, or creates a guest account with the entered password.
/// </summary>
public class SplashScreen : MonoBehaviour
{
    public static string recoveryKeyCode;
    public static string newPasswordForUser;

    public Splashscreen_Trans splashscreenTranslationScript;
    public InputField usernameInput;
    public InputField passwordInput;

    void Update()
    {
        // A successful login starts the session for the logged-in account.
        if (DatabaseManager.loginAccountResponse)
        {
            DatabaseManager.loginAccountResponse = false;
            if (DatabaseManager.loginAccountStatus)
            {
                DataStorage.userID = DataStorage.loginID;
                DatabaseManager.createRandomKey = true;
            }
            else
            {
                splashscreenTranslationScript.loginErrorDisplay.text = DataStorage.Account_Status_Info1;
            }
        }
    }

    public void ClickOnLogin()
    {
        if (usernameInput.text == string.Empty)
        {
            splashscreenTranslationScript.SetErrorOnLogin(0);
            return;
        }
        DatabaseManager.loginAccountNameValue = usernameInput.text;
        DatabaseManager.loginAccountPasswordValue = passwordInput.text;
        DatabaseManager.loginAccount = true;
    }

    public void ClickOnCreateGuestAccount()
    {
        DataStorage.passwordCreateAccount = passwordInput.text;
        DatabaseManager.createAccount = true;
    }
}
