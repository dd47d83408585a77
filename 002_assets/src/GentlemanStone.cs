/*
 * Manages the player's paid stone balance, which lives on a point server and is only mirrored
 * locally in stoneCount_private. Initialize must run first: it builds the account key appUUID,
 * sets up in-app purchasing and fills the product ID arrays that BuyStone and
 * RetryConsumeAndPointUp read. A purchase flows from BuyStone through the store purchase to
 * UpStone, which credits the server, and then to LoadFromServer, which refreshes the local count;
 * spending flows from UseStone to LoadFromServer. Credits the server rejects are queued in
 * PlayerPrefs under RETRY_KEY as a comma list, which RetryPointUp replays alongside the store
 * purchases that RetryConsumeAndPointUp consumes again.
 */
using UnityEngine;


/// <summary>
/// 紳士宝石関係の操作
/// </summary>
public class GentlemanStone
{
    /// <summary>
    /// ポイントアップ失敗時のリトライ用保存キー
    /// </summary>
    private const string RETRY_KEY = "GentlemanStone_PointUpError";

    /// <summary>
    /// 購入可能アイテム（Android）
    /// </summary>
    private static string[] buyableItemList_Android;

    /// <summary>
    /// 購入可能アイテム（iOS）
    /// </summary>
    private static string[] buyableItemList_iOS;

    /// <summary>
    /// ポイントサーバーユーティリティーの定義。
    /// </summary>
    private static com.dornetro.unityLibraries.LS.PointServerUtils pointUtils = com.dornetro.unityLibraries.LS.PointServerUtils.GetInstance();

    /// <summary>
    /// Local copy of the server balance, written only by LoadFromServer, which sets it to the
    /// server value or to 0 when the read fails.
    /// </summary>
    private static int stoneCount_private = 0;
    /// <summary>
    /// Account key sent with every point server call; it stays empty until Initialize sets it.
    /// </summary>
    private static string appUUID = string.Empty;
    private static bool nowPointLoading_private = false;

    /// <summary>
    /// 二重購入防止
    /// </summary>
    public static bool antiDoubleBuy = false;

    /// <summary>
    /// 所持している宝石の数
    /// </summary>
    public static int stoneCount
    {
        get
        {
            return stoneCount_private;
        }
        // Assignments are discarded, so the balance changes only through LoadFromServer.
        set
        {
        }
    }

    /// <summary>
    /// ポイント読み込み中か
    /// </summary>
    public static bool nowPointLoading
    {
        get
        {
            return nowPointLoading_private;
        }
        set
        {
        }
    }

    /// <summary>
    /// 初期化処理。
    /// </summary>
    public static void Initialize()
    {
        // Joins the device UUID and the app id with an underscore to form the key that every point
        // server call uses.
        appUUID = com.dornetro.unityLibraries.LS.Globals.UUID + "_" + com.dornetro.unityLibraries.LS.Globals.dornetroAppId;
        string decodeKey = "YOUR_BLOWFISH_KEY";
        string encodedPublicKey = "YOUR_ENCRYPTED_IAP_PUBLIC_KEY";
        // The store's public key is kept encoded and is decoded with the Blowfish helper before
        // being handed to IAP.init.
        IAP.init(com.dornetro.unityLibraries.LS.Blowfish.GetDornetroBlowfishDecodedText(encodedPublicKey, decodeKey));
        // Index order matters: BuyStone maps 200, 500, 2000 and 10000 to indices 0 to 3, and
        // RetryConsumeAndPointUp parses the number after "stone_" back into a credit amount.
        buyableItemList_Android = new string[] { "stone_200", "stone_500", "stone_2000", "stone_10000" };
        buyableItemList_iOS = new string[] { "com.MIVATRA.BlackSecretOrganization.stone_200", "com.MIVATRA.BlackSecretOrganization.stone_500", "com.MIVATRA.BlackSecretOrganization.stone_2000", "com.MIVATRA.BlackSecretOrganization.stone_10000" };
    }

    /// <summary>
    /// オブジェクトのフィールドを文字列にする
    /// </summary>
    private static string DumpObject(object target, string prefix = "\t")
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // Lists every instance field of the runtime type, public or not, as one "prefix
        // name:value" line each; a null target throws at GetType.
        System.Type type = target.GetType();
        System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        System.Reflection.FieldInfo[] fields = type.GetFields(flags);
        foreach (System.Reflection.FieldInfo field in fields) {
            builder.Append(prefix + field.Name + ":" + field.GetValue(target) + "\n");
        }
        return builder.ToString();
    }

    /// <summary>
    /// サーバーから宝石の数を読み込む
    /// </summary>
    public static void LoadFromServer(System.Action successAction, System.Action failedActoin)
    {
        // The server returns -1 for a failed read; any other value becomes the local balance
        // before successAction runs.
        int point = pointUtils.GetPointByServer(appUUID, 0);
        if (point != -1) {
            stoneCount_private = point;
            successAction();
        } else {
            // On failure the local balance is zeroed rather than left as it was, so callers see 0
            // until a later load succeeds.
            stoneCount_private = 0;
            failedActoin();
        }
    }

    //課金 {
    /// <summary>
    /// 宝石を購入する
    /// </summary>
    public static void BuyStone(int buyCount, System.Action successAction, System.Action failedActoin)
    {
        // Calls are ignored while a purchase is in flight; the flag is cleared only inside the
        // store callback below.
        if (antiDoubleBuy) {
            return;
        }
        antiDoubleBuy = true;

        //アナリティクス用ラベル
        System.Collections.Generic.Dictionary<int, string> labels = new System.Collections.Generic.Dictionary<int, string>();
        labels[200] = "sinnsi100en";
        labels[500] = "sinnsi200en";
        labels[2000] = "sinnsi800en";
        labels[10000] = "sinnsi2900en";
        // buyCount must be 200, 500, 2000 or 10000; any other value has no label, and the
        // dictionary lookup throws KeyNotFoundException.
        dornetroUnityPlugin2.sendGoogleAnalyticsEvent("director", "sinnsiseki", labels[buyCount]);

        System.Collections.Generic.Dictionary<int, string> productIds = new System.Collections.Generic.Dictionary<int, string>();
        productIds[200] = buyableItemList_Android[0];
        productIds[500] = buyableItemList_Android[1];
        productIds[2000] = buyableItemList_Android[2];
        productIds[10000] = buyableItemList_Android[3];

        // Replaces any consume handler left by RetryConsumeAndPointUp, whose handler calls
        // UpStone, with a no-op for a normal purchase.
        GoogleIABEventListener.consumePurchaseSucceededEventCallBack = (GooglePurchase consumed) => { };
        IAP.purchaseConsumableProduct(productIds[buyCount], (bool didSucceed, string error) => {
            if (didSucceed) {
                // The purchased stone count is also the server credit amount, so buying the 500
                // product credits 500 points.
                UpStone(buyCount, successAction, failedActoin);
            } else {
                failedActoin();
            }
            // Cleared only after UpStone and the callbacks have run, so a second BuyStone cannot
            // start until this purchase's crediting is done.
            antiDoubleBuy = false;
        });
    }

    /// <summary>
    /// サーバーの宝石を増やす
    /// </summary>
    private static void UpStone(int upPoint, System.Action successAction, System.Action failedActoin)
    {
        //ポイントアップ
        switch (pointUtils.ServerPointUp(upPoint, appUUID))
        {
            case com.dornetro.unityLibraries.LS.PointServerUtils.PointUpResult.Success:
                // Reloads the balance so that stoneCount reflects the server value after the
                // credit.
                LoadFromServer(successAction, failedActoin);
                break;

            default:
                //リトライ用に値を保持しておく。
                string previosData = PlayerPrefs.GetString(RETRY_KEY, string.Empty);
                // Appends to a comma list: a stored "200" plus a failed 500 becomes "200,500",
                // while an empty store gets just "500" with no leading comma.
                previosData += (previosData != string.Empty ? "," : string.Empty) + upPoint;
                PlayerPrefs.SetString(RETRY_KEY, previosData);

                // At this point the store purchase has succeeded; failure here means only that the
                // server credit is waiting for a retry.
                failedActoin();
                break;
        }
    }
    //> }

    /// <summary>
    /// 宝石を使う
    /// </summary>
    public static void UseStone(int useCount, string tag, System.Action successAction, System.Action failedActoin)
    {
        //重複しない識別子
        System.Random random = new System.Random();
        // A timestamp to the ten-thousandth of a second plus a random double, sent together with
        // the tag in the spend request.
        string uniqueId = System.DateTime.Now.ToString("yyyyMMddHHmmss.ffff") + "_" + random.NextDouble();
        bool result = pointUtils.ServerPointUse(appUUID, useCount, new string[] { tag, uniqueId });
        if (result) {
            // A successful spend reloads the balance from the server instead of subtracting
            // useCount locally.
            LoadFromServer(successAction, failedActoin);
        } else {
            failedActoin();
        }
    }

    /// <summary>
    /// 消費されていない購入とポイントアップ失敗分をリトライする
    /// </summary>
    public static void RetryConsumeAndPointUp(System.Action successAction)
    {
        IAP.ClearPurchaseCompletionAction();
        // Requests product data for both platforms, then walks the Android purchases that IAP
        // reports in its callback.
        IAP.requestProductData(buyableItemList_iOS, buyableItemList_Android, (System.Collections.Generic.List<IAPProduct> productList) => {
            System.Collections.Generic.List<GooglePurchase> purchasedItems = IAP.androidPurchasedItems;
            foreach (GooglePurchase purchase in purchasedItems) {
                int upPoint;
                try {
                    // "stone_2000" becomes 2000, and IDs whose remainder is not a number are
                    // skipped; the parsed value only filters here, because the handler parses the
                    // consumed ID again.
                    upPoint = int.Parse(purchase.productId.Replace("stone_", string.Empty));
                } catch (System.FormatException) {
                    continue;
                }
                // Each loop pass overwrites the single handler, so the last assignment is the one
                // in effect. It credits the amount named in whatever purchase the store reports as
                // consumed, and its failure action is a no-op because UpStone already queues
                // failures.
                GoogleIABEventListener.consumePurchaseSucceededEventCallBack = (GooglePurchase consumed) => {
                    dornetroUnityPlugin2.sendGoogleAnalyticsEvent("forProgrammer", "payRetry", "consumeRetrySuccess");
                    UpStone(int.Parse(consumed.productId.Replace("stone_", string.Empty)), successAction, () => { });
                };
                GoogleIAB.consumeProduct(purchase.productId);
            }
        });
        // Runs at once rather than inside the store callback, so queued credits are replayed
        // independently of the consumption pass.
        RetryPointUp(successAction);
    }

    /// <summary>
    /// ポイントアップ失敗分をリトライする
    /// </summary>
    private static void RetryPointUp(System.Action successAction)
    {
        string retryData = PlayerPrefs.GetString(RETRY_KEY, string.Empty);
        if (retryData == string.Empty) {
            return;
        }
        // The queue is cleared before replaying so that UpStone's failure path rebuilds it with
        // only the amounts that fail again: "200,500" with 500 failing leaves "500".
        PlayerPrefs.SetString(RETRY_KEY, string.Empty);

        string[] points = retryData.Split(new char[] { ',' });
        if (points.Length == 0) {
            return;
        }
        for (int i = 0; i < points.Length; i++) {
            int upPoint;
            try {
                upPoint = int.Parse(points[i]);
            } catch (System.FormatException) {
                continue;
            }
            // successAction runs once for each credited amount, so two queued entries that both
            // succeed call it twice.
            System.Action onSuccess = () => {
                successAction();
                dornetroUnityPlugin2.sendGoogleAnalyticsEvent("forProgrammer", "payRetry", "pointUpRetrySuccess");
            };
            UpStone(upPoint, onSuccess, () => { });
        }
    }
}
