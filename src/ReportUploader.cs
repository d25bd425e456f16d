using System.Collections;
using UnityEngine;

/// <summary>
/// Reports of market purchases.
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
        yield break;
    }

    public IEnumerator UploadMarketCratePurchaseReport()
    {
        yield break;
    }
}
