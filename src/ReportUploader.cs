using System.Collections;
using UnityEngine;

/// <summary>
/// Reports of market purchases: each upload posts the bought offer (market id, item type and id,
/// seller) to the server.
/// </summary>
public class ReportUploader : MonoBehaviour
{
    public static ReportUploader instance;

    void Awake()
    {
        instance = this;
    }

    public IEnumerator UploadMarketPlantPurchaseReport()
    {
        return Upload("/UploadMarketPlantPurchaseReport.php");
    }

    public IEnumerator UploadMarketCratePurchaseReport()
    {
        return Upload("/UploadMarketCratePurchaseReport.php");
    }

    IEnumerator Upload(string path)
    {
        WWWForm form = new WWWForm();
        form.AddField("marketID", DataStorage.selectedOptionID);
        form.AddField("itemType", DataStorage.selectedMarketItemType);
        form.AddField("itemId", DataStorage.selectedMarketItemID);
        form.AddField("sellerUserId", DataStorage.selectedMarketItemFromUserID);
        WWW www = new WWW(DataStorage.server + path, form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("MARKET REPORT " + www.text.Trim());
    }
}
