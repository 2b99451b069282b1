// Stand-in for the game server's lobby routes: banners, offers, sign-in, seven-day event, push times, missions, mail, collection.
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    void RegisterLobbyRoutes()
    {
        Player("system/get_banner", GetBanner);
        Player("system/collect_info", r => new JObject { ["collect_reward_receive"] = new JArray(r.Account.CollectRewards) });
        Player("event/first_transaction", FirstTransaction);
        Player("event/firstv2_transaction", Firstv2Transaction);
        Player("event/get_iap_list", GetIapList);
        Player("event/get_push_at", GetPushAt);
        Player("event/get_sign_in_form", r => new JObject
        {
            ["daily_reward_data"] = new JObject { ["today_sign_in"] = r.Account.LastSignInDay == Today() },
        });
        Player("event/get_activity_sevenday_list", r => new JObject
        {
            ["activity_receiving_end_at"] = r.Account.CreatedAt + (long)Data.Events["sevenday"]["receiving_days"] * 86400,
        });
        Player("mission/list", MissionList);
        Player("mail/list", MailList);
    }

    /// <summary>Body banner_type (int, 0 = big), language: the banners of that type showing now (data/events.json).</summary>
    JObject GetBanner(Request r)
    {
        int type = (int)NeedArg(r, "banner_type", "type");
        long now = Now();
        var list = new JObject();
        foreach (var b in (Data.Events["banners"] as JObject ?? new JObject()).Properties())
            if ((int)b.Value["type"] == type && now >= ((long?)b.Value["start_at"] ?? 0) && now <= ((long?)b.Value["end_at"] ?? long.MaxValue))
                list[b.Name] = b.Value.DeepClone();
        return new JObject { ["banner_data"] = list };
    }

    JObject FirstTransaction(Request r)
    {
        JToken e = Data.Events["first_transaction"];
        return new JObject
        {
            ["received_status"] = r.Account.FirstTransactionStatus,
            ["bubble_text"] = e["bubble_text"],
            ["icon"] = e["icon"],
            ["icon_text"] = e["icon_text"],
        };
    }

    /// <summary>Offered for duration_sec from the character's creation until bought; activity_end_at = seconds left.</summary>
    JObject Firstv2Transaction(Request r)
    {
        JToken e = Data.Events["firstv2_transaction"];
        long left = Math.Max(0, r.Account.CreatedAt + (long)e["duration_sec"] - Now());
        return new JObject
        {
            ["view_status"] = r.Account.Firstv2Status == 0 && left > 0,
            ["icon"] = e["icon"],
            ["icon_text"] = e["icon_text"],
            ["activity_end_at"] = left,
        };
    }

    /// <summary>is_activity: the limited-time offers are on now (iap_activity's start_at..end_at).</summary>
    JObject GetIapList(Request r)
    {
        JToken e = Data.Events["iap_activity"];
        long now = Now();
        return new JObject { ["is_activity"] = now >= (long)e["start_at"] && now <= (long)e["end_at"] };
    }

    /// <summary>
    /// time: today's event-AP hand-out times (push_hours, local time), each once, passed ones too:
    /// the client registers each for the next 7 days itself, from tomorrow for a time passed today.
    /// </summary>
    JObject GetPushAt(Request r)
    {
        var times = new JArray();
        DateTime today = DateTime.Now.Date;
        foreach (int hour in Data.Events["push_hours"].Values<int>())
            times.Add(new DateTimeOffset(today.AddHours(hour)).ToUnixTimeSeconds());
        return new JObject { ["time"] = times };
    }

    /// <summary>
    /// refresh_type "1" (daily) / "2" (achievement) → mission_data: each mission_data row with its
    /// status (1 claimable, 2 in progress, 3 claimed) and progress towards its count (Routes.Mission.cs).
    /// </summary>
    JObject MissionList(Request r)
    {
        Account a = r.Account;
        var groups = new JObject();
        foreach (var m in Data.Table("mission_data").Properties())
        {
            var row = (JObject)m.Value;
            string type = ((int)row["refresh_type"]).ToString();
            if (groups[type] is not JObject group)
                groups[type] = group = new JObject { ["mission_data"] = new JObject() };
            group["mission_data"][m.Name] = new JObject
            {
                ["status"] = MissionStatus(a, m.Name, row),
                ["progress"] = Math.Min(MissionProgress(a, row), (int?)row["count"] ?? 1),
            };
        }
        return new JObject { ["refresh_type"] = groups };
    }

    JObject MailList(Request r)
    {
        Account a = r.Account;
        var list = new JObject();
        foreach (var (id, mail) in a.Mails)
            list[id] = new JObject
            {
                ["state"] = mail.State,
                ["title"] = mail.Title,
                ["content"] = mail.Content,
                ["created_at"] = mail.CreatedAt != 0 ? mail.CreatedAt : a.CreatedAt,
            };
        return new JObject { ["mail_list_data"] = list };
    }
}
