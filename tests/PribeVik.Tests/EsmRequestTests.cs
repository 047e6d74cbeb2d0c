/*
 * Tests the ESM request workflows for booking, discount, refund, merge and transfer requests, and
 * the dashboard. Booking builds a priced booking from new master data and returns its ids plus the
 * posted body; Pay settles part of a voucher through the payments API. Approve checks that bad
 * request bodies are refused before it creates and approves a good one. Call signs in lazily, so
 * any helper can be the first one used.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;

namespace PribeVik.Tests;

[Collection("api")]
public class EsmRequestTests(ApiFactory factory)
{
    /// <summary>
    /// Request routes are Api followed by the kind, such as booking-requests.
    /// </summary>
    private const string Api = "esm/plot-file-", D = "esm/dashboard/";
    private HttpClient client;

    // GET if no body, else POST.
    private async Task<JsonNode> Call(string url, object body = null)
    {
        client ??= await factory.SignInAsync();
        return await (body == null ? client.GetAsync("api/" + url) : client.PostAsync("api/" + url, body as HttpContent ?? JsonContent.Create(body))).Json();
    }
    private async Task<JsonNode> Get(string url) => (await Call(url))["result"];
    private async Task<long> Id(string url, object body) => (long)(await Call(url, body))["result"]["id"];
    private async Task<bool> Ok(string url, object body) => (bool)(await Call(url, body))["isSuccess"];
    private Task<JsonNode> Bk(object id) => Get($"esm/bookings/{id}");
    private Task<JsonNode> Pf(long id) => Get($"esm/plot-files/{id}");
    private static IEnumerable<decimal> Vouchers(JsonNode b, string key) => b["vouchers"].AsArray().Select(v => (decimal)v[key]);
    /// <summary>
    /// A customer with only a first name, posted as a multipart form.
    /// </summary>
    private Task<long> Customer() => Id("crm/customers", new MultipartFormDataContent { { new StringContent("Ali"), "FirstName" } });

    // Priced 1000: 100 down, 3 monthly 300s. Posts the body to route.
    private async Task<(long Id, long File, long Customer, object Body)> Booking(long? customer = null, string route = "esm/bookings", int n = 3)
    {
        // Size, block and plan are created from empty bodies, so nothing here depends on searching
        // by name.
        var size = await Id("esm/plot-sizes", new { });
        await Call("esm/base-price-rules", new { plotSizeId = size, basePrice = 1000, effectiveFrom = DateTime.Today.AddDays(-1), isActive = true });
        // With n set to 0 the plan has no installments, and the single voucher carries the whole
        // 1000, as Merge checks.
        var plan = await Id("esm/payment-plan-configs", new { downPaymentPercentage = 10, numberOfInstallments = n, installmentIntervalMonths = 1, isActive = true });
        var file = await Id("esm/plot-files", new { fileNo = Guid.NewGuid().ToString(), blockId = await Id("esm/blocks", new { }), plotSizeId = size });
        customer ??= await Customer();
        var body = new { plotFileId = file, customerId = customer, paymentPlanConfigId = plan, bookingDate = DateTime.Today };
        // On the booking-requests route the returned id belongs to the request, not to a booking.
        return (await Id(route, body), file, customer.Value, body);
    }

    /// <summary>
    /// Reads the booking to find the voucher at that index, then records a payment against it with
    /// clearingStatus 1.
    /// </summary>
    private async Task Pay(long booking, int index, decimal amount) => await Call("fms/payments",
        new { voucherId = (long)(await Bk(booking))["vouchers"][index]["id"], amount, clearingStatus = 1 });

    // Refuses each bad body, then creates and approves the good one.
    private async Task Approve<T>(string kind, Func<T, object> body, T good, params T[] bad)
    {
        foreach (var b in bad) Assert.False(await Ok(Api + kind, body(b)));
        Assert.True(await Ok($"{Api}{kind}/{await Id(Api + kind, body(good))}/approve", new { }));
    }

    [Fact]
    public async Task BookingRequest_Approve_Reject_OnlyWhilePending()
    {
        var r = Api + "booking-requests";
        var (id, file, _, body) = await Booking(null, r);
        // A second request for the same file and customer.
        var other = await Id(r, body);
        Assert.True(await Ok($"{r}/{id}/approve", new { }));
        Assert.Equal(file, (long)(await Bk((await Get($"{r}/{id}"))["bookingId"]))["plotFileId"]);
        Assert.False(await Ok($"{r}/{id}/reject", new { reason = "no" }));
        // Once the first request is approved, the second one for the same file can no longer be
        // approved, only rejected. Rejecting needs a reason, which is kept as remarks.
        Assert.False(await Ok($"{r}/{other}/approve", new { }));
        Assert.Equal("Reason is required", (string)(await Call($"{r}/{other}/reject", new { }))["message"]);
        Assert.True(await Ok($"{r}/{other}/reject", new { reason = "taken" }));
        Assert.Contains((await Get($"{r}?status=Rejected"))["items"].AsArray(), x => (long)x["id"] == other && (string)x["remarks"] == "taken");
    }

    [Fact]
    public async Task Discount_TakenFromTheLastVoucherBack()
    {
        var booking = (await Booking()).Id;
        // The vouchers are 100, 300, 300 and 300; 100 is paid on the third, which leaves 900
        // unpaid, so a discount of 901 is refused.
        await Pay(booking, 2, 100);
        await Approve("discount-requests", a => new { bookingId = booking, discountAmount = a }, 550, 901);
        var b = await Bk(booking);
        Assert.Equal(450m, (decimal)b["netPrice"]);
        // The 550 is taken from unpaid amounts starting at the last voucher: 300 off the fourth,
        // 200 off the third down to its paid 100, and the remaining 50 off the second, from 300 to
        // 250. That leaves a netPrice of 450.
        Assert.Equal([100m, 250m, 100m, 0m], Vouchers(b, "amount"));
        // The third voucher, now covered by its payment, and the zeroed fourth get statuses that
        // differ from the untouched first two, and the third gets a paid date.
        Assert.Equal([0m, 0m, 2m, 3m], Vouchers(b, "status"));
        Assert.NotNull(b["vouchers"][2]["paidDate"]);
    }

    [Fact]
    public async Task Refund_CancelsUnpaidVouchers_FreesPlot()
    {
        var (booking, file, _, _) = await Booking();
        await Pay(booking, 0, 100);
        // Only the 100 paid as down payment can be refunded, so 101 is refused.
        await Approve("refund-requests", a => new { bookingId = booking, refundAmount = a }, 100, 101);
        var b = await Bk(booking);
        Assert.Equal(1, (int)b["status"]);
        // The paid down payment keeps one status while the three unpaid installments share
        // another, and a further refund request is refused because the booking's status has
        // changed.
        Assert.Equal([2m, 3m, 3m, 3m], Vouchers(b, "status"));
        Assert.Equal("Booking is not active", (string)(await Call(Api + "refund-requests", new { bookingId = booking, refundAmount = 50 }))["message"]);
        var f = await Pf(file);
        // The refunded plot is released: status 0 and no customer.
        Assert.Equal((0, null), ((int)f["status"], (long?)f["customerId"]));
    }

    [Fact]
    public async Task Merge_MarksOtherFilesMerged()
    {
        var (_, first, customer, _) = await Booking();
        var (second, secondFile, _, _) = await Booking(customer);
        // A booking for another customer with no installments, so its only voucher is the whole
        // 1000.
        var (one, foreign, _, _) = await Booking(n: 0);
        Assert.Equal([1000m], Vouchers(await Bk(one), "amount"));
        // A merge needs at least two files of the same customer, so a single file is refused and
        // so is a file belonging to another customer.
        await Approve<long[]>("merge-requests", f => new { customerId = customer, plotFileIds = f }, [first, secondFile], [first], [first, foreign]);
        Assert.Equal(3, (int)(await Pf(secondFile))["status"]);
        // After the merge, the second file and its booking change status.
        Assert.Equal(2, (int)(await Bk(second))["status"]);
    }

    [Fact]
    public async Task Transfer_MovesBookingAndPlot()
    {
        var (booking, file, from, _) = await Booking();
        var to = await Customer();
        // With the customers swapped, the request is refused because the booking belongs to from,
        // not to.
        await Approve("transfer-requests", t => new { bookingId = booking, fromCustomerId = t.Item1, toCustomerId = t.Item2 }, (from, to), (to, from));
        Assert.Equal(to, (long)(await Bk(booking))["customerId"]);
        Assert.Equal(to, (long)(await Pf(file))["customerId"]);
    }

    [Fact]
    public async Task Dashboard_ReflectsNewBooking()
    {
        // Reads the dashboard counts and the first month of upcoming installments.
        async Task<(JsonNode, JsonNode)> Read() => (await Get(D + "counts"), (await Get(D + "upcoming-installments"))["months"][0]);
        var (before, month) = await Read();
        // Adds a new booking dated today and one pending discount request.
        await Call(Api + "discount-requests", new { bookingId = (await Booking()).Id, discountAmount = 10 });
        var (after, now) = await Read();
        foreach (var key in new[] { "bookedPlotFiles", "activeBookings", "pendingRequests" })
            Assert.Equal((int)before[key] + 1, (int)after[key]);
        // Only the 100 down payment, due today, lands in the first month listed; the installments
        // come due from the following month.
        Assert.Equal(((int)month["count"] + 1, (decimal)month["unpaidAmount"] + 100), ((int)now["count"], (decimal)now["unpaidAmount"]));
        // The first bookingsByStatus slice holds the same number as activeBookings.
        Assert.Equal((int)after["activeBookings"], (int)(await Get(D + "pie-charts"))["bookingsByStatus"][0]["value"]);
    }
}
