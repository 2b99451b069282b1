// Stand-in for the game server's purchase routes: premium-currency orders, granted only against a paid store receipt.
using Newtonsoft.Json.Linq;

namespace GameServer;

/// <summary>A premium-currency order made by player/buy_quartz_order.</summary>
public sealed class PurchaseOrder
{
    public string GameOrder;
    public string ServerNumber;
    /// <summary>The money_charge_data key bought.</summary>
    public string ProductSerial;
    public Account Account;
    public long CreatedAt;
}

public sealed partial class Server
{
    /// <summary>The order is known but its payment has not arrived (error_code_data action NONE: the client polls again).</summary>
    public const int OrderNotPaid = 1301;

    /// <summary>Orders by game order id.</summary>
    public Dictionary<string, PurchaseOrder> Orders { get; } = new Dictionary<string, PurchaseOrder>();

    long m_NextOrder = 1;

    void RegisterPurchaseRoutes()
    {
        Player("player/buy_quartz_order", BuyQuartzOrder);
        Player("player/buy_quartz_result", BuyQuartzResult);
    }

    /// <summary>Body product_serial_number (a money_charge_data key): records an unpaid order and answers its ids.</summary>
    JObject BuyQuartzOrder(Request r)
    {
        string serial = (string)NeedArg(r, "product_serial_number");
        if (Data.Row("money_charge_data", serial) == null)
            throw new ApiError(BadRequest, "unknown product " + serial);
        var order = new PurchaseOrder
        {
            GameOrder = "GO" + r.Account.Uid + "-" + m_NextOrder,
            ServerNumber = "SN" + Now() + "-" + m_NextOrder,
            ProductSerial = serial,
            Account = r.Account,
            CreatedAt = Now(),
        };
        m_NextOrder++;
        Orders[order.GameOrder] = order;
        return new JObject
        {
            ["buy_quartz_order"] = new JObject { ["server_number"] = order.ServerNumber, ["gameorder"] = order.GameOrder },
        };
    }

    /// <summary>
    /// Body game_order: whether the account's order has been paid. The currency is granted only
    /// against the store's paid receipt, and no store receipt ever reaches this server (the store
    /// stand-in answers unpaid), so a known order answers OrderNotPaid and nothing is granted.
    /// </summary>
    JObject BuyQuartzResult(Request r)
    {
        string gameOrder = (string)NeedArg(r, "game_order");
        if (!Orders.TryGetValue(gameOrder, out PurchaseOrder order) || order.Account != r.Account)
            throw new ApiError(BadRequest, "unknown order " + gameOrder);
        throw new ApiError(OrderNotPaid, "not paid");
    }
}
