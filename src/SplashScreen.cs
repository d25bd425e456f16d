using UnityEngine;

/// <summary>
/// The login screen's controller (Splashscreen_Trans holds its labels).
/// </summary>
public class SplashScreen : MonoBehaviour
{
    public static string recoveryKeyCode;
    public static string newPasswordForUser;
}
