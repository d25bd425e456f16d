using UnityEngine;

/// <summary>
/// On the DatabaseManager object: the news GetNews read from the server (-1 status when none).
/// </summary>
public class GetNewsFromServer : MonoBehaviour
{
    public int status;
    public string content;
    public string buttons;
    public string countDownContent;
}
