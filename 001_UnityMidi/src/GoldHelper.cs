/*
 * Gold balance requests for one user. A lazily created shared instance checks the uid, then hands
 * get, spend and recharge calls to the NetworkInterfaceManager instance, whose callback delivers
 * the result. Two static helpers convert strings to and from Base64 over UTF-8.
 */
using UnityEngine;
using System.Text;
using PlayFab.Json;
using System;
using PlayFab;
using UnityEngine.UI;
using PlayFab.ClientModels;
using PlayFab.CloudScriptModels;

public class GoldHelper
{
    static GoldHelper mInstance;
    static public GoldHelper getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GoldHelper();
        }
        return mInstance;
    }

    public void GetGoldNumFromServer(MonoBehaviour context, int uid, GoldOperationCallBack callback)
    {
        // A uid of 0 returns at once without contacting the server or invoking callback, so a
        // caller waiting on the callback gets no answer.
        if (uid == 0)
            return;
        
        NetworkInterfaceManager networkInterface = NetworkInterfaceManager.getInstance();
        networkInterface.GetGoldNum(context, uid, callback);
    }

    public void SpendGoldNumFromServer(MonoBehaviour context, int uid, int spendCount, GoldOperationCallBack callback)
    {
        // Same uid guard as above; spendCount is forwarded unchecked, including zero or negative
        // values.
        if (uid == 0)
            return;

        NetworkInterfaceManager networkInterface = NetworkInterfaceManager.getInstance();
        networkInterface.SpendGoldNum(context, uid, spendCount, callback);
    }

    /// <summary>
    /// Receipt and transaction details go to the server as given; nothing is checked here apart
    /// from the uid, and a uid of 0 is answered as a failure so the caller can end its wait.
    /// </summary>
    public void RechargeGold(MonoBehaviour context, int uid, string receipt, string pay_client, string transactionID, string productID, GoldOperationCallBack callback)
    {
        if (uid == 0)
        {
            callback.goldResponseData(NetworkInterfaceManager.FAILED, -1);
            return;
        }
        NetworkInterfaceManager networkInterface = NetworkInterfaceManager.getInstance();
        networkInterface.RechargeGold(context, uid, receipt, pay_client, transactionID, productID, callback);
    }

    public static string Base64Encode(string message)
    {
        // The string is encoded as UTF-8 before Base64, so "hi" becomes bytes 68 69 and then
        // "aGk="; a null message throws.
        byte[] bytes = Encoding.GetEncoding("utf-8").GetBytes(message);
        return Convert.ToBase64String(bytes);
    }
    public static string Base64Decode(string message)
    {
        // Throws FormatException when the input is not valid Base64; the bytes are read back as
        // UTF-8, mirroring Base64Encode.
        byte[] bytes = Convert.FromBase64String(message);
        return Encoding.UTF8.GetString(bytes);
    }
}
