// Stand-in for the TalkingData Game Analytics SDK (no SDK or analytics server here): each call writes one log line
// with its name and arguments through Debug.Log, so a run shows what the game reported.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public enum AccountType
{
    ANONYMOUS,
}

/// <summary>
/// Each method only logs one line through Debug.Log; the TalkingData SDK instead reports these
/// calls to its analytics service.
/// </summary>
public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId)
    {
        Log("OnStart", appId, channelId);
    }

    // 本机的固定 id：由机器名得出
    public static string GetDeviceId()
    {
        // The id is the first 16 bytes of a SHA-256 of the machine name, as 32 lowercase hex
        // digits, so it is the same for every run on one host.
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(System.Environment.MachineName));
        string deviceId = System.Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
        Log("GetDeviceId", deviceId);
        return deviceId;
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        if (parameters == null)
        {
            Log("OnEvent", actionId);
            return;
        }
        Log("OnEvent", actionId, "{" + string.Join(", ", parameters.Select(p => p.Key + "=" + Format(p.Value))) + "}");
    }

    internal static void Log(string name, params object[] args)
    {
        Debug.Log("TalkingData " + name + " " + string.Join(" ", args.Select(Format)));
    }

    private static string Format(object value)
    {
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}

public class TDGAAccount
{
    private readonly string mAccountId;

    private TDGAAccount(string accountId)
    {
        mAccountId = accountId;
    }

    public static TDGAAccount SetAccount(string accountId)
    {
        TalkingDataGA.Log("SetAccount", accountId);
        return new TDGAAccount(accountId);
    }

    public void SetAccountType(AccountType type)
    {
        TalkingDataGA.Log("SetAccountType", mAccountId, type);
    }
}

public static class TDGAVirtualCurrency
{
    public static void OnReward(double amount, string reason)
    {
        TalkingDataGA.Log("OnReward", amount, reason);
    }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        TalkingDataGA.Log("OnPurchase", item, itemNumber, priceInVirtualCurrency);
    }

    public static void OnUse(string item, int itemNumber)
    {
        TalkingDataGA.Log("OnUse", item, itemNumber);
    }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId)
    {
        TalkingDataGA.Log("OnBegin", missionId);
    }

    public static void OnCompleted(string missionId)
    {
        TalkingDataGA.Log("OnCompleted", missionId);
    }

    public static void OnFailed(string missionId, string cause)
    {
        TalkingDataGA.Log("OnFailed", missionId, cause);
    }
}
