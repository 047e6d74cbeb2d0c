using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Tests;

[Collection("api")]
public class EsmRequestTests(ApiFactory factory)
{
    private const string Api = "api/esm/plot-file-", D = "api/esm/dashboard/";
    private static string U() => Guid.NewGuid().ToString("N")[..10];
    private static async Task<long> Id(Task<JsonNode> call) => (long)(await call)["result"]["id"];
    private static Task<JsonNode> Post(HttpClient c, string route, object body) => c.PostAsJsonAsync(route, body).Json();
    private static async Task<bool> Ok(HttpClient c, string route, object body) => (bool)(await Post(c, route, body))["isSuccess"];
    private static async Task<JsonNode> Get(HttpClient c, string route) => (await c.GetAsync(route).Json())["result"];

    private static Task<long> Customer(HttpClient c) => Id(c.PostAsync("api/crm/customers", new MultipartFormDataContent
        { { new StringContent("Ali"), "FirstName" }, { new StringContent(U()), "CNIC" } }).Json());

    // Priced 1000; plan: 10% down, three monthly instalments of 300.
    private static async Task<(long File, long Plan)> PlotFile(HttpClient c)
    {
        var size = await Id(Post(c, "api/esm/plot-sizes", new { name = U(), area = 5, isActive = true }));
        await Post(c, "api/esm/base-price-rules", new { plotSizeId = size, basePrice = 1000, effectiveFrom = DateTime.Today.AddDays(-1), isActive = true });
        var plan = await Id(Post(c, "api/esm/payment-plan-configs", new { name = U(), downPaymentPercentage = 10, numberOfInstallments = 3, installmentIntervalMonths = 1, isActive = true }));
        var block = await Id(Post(c, "api/esm/blocks", new { name = U(), code = U() }));
        return (await Id(Post(c, "api/esm/plot-files", new { fileNo = U(), blockId = block, plotNo = "1", plotSizeId = size })), plan);
    }

    private static async Task<(long Booking, long File, long Customer)> Booking(HttpClient c, long? customer = null)
    {
        var (file, plan) = await PlotFile(c);
        customer ??= await Customer(c);
        return (await Id(Post(c, "api/esm/bookings", new { plotFileId = file, customerId = customer, paymentPlanConfigId = plan, bookingDate = DateTime.Today })), file, customer.Value);
    }

    // Payments belong to FMS; the test sets what a payment would leave on the voucher.
    private async Task Pay(long bookingId, int index, decimal amount)
    {
        using var scope = factory.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var voucher = db.Vouchers.Where(v => v.BookingId == bookingId).AsEnumerable().OrderBy(v => v.DueDate).ElementAt(index);
        (voucher.PaidAmount, voucher.Status) = (amount, amount == voucher.Amount ? VoucherStatus.Paid : VoucherStatus.PartiallyPaid);
        await db.SaveChangesAsync();
    }

    private static async Task<bool> Approve(HttpClient c, string kind, object body) =>
        await Ok(c, $"{Api}{kind}/{await Id(Post(c, Api + kind, body))}/approve", new { remarks = "ok" });

    private static Task<JsonNode> Bk(HttpClient c, object id) => Get(c, $"api/esm/bookings/{id}");
    private static Task<JsonNode> Pf(HttpClient c, long id) => Get(c, $"api/esm/plot-files/{id}");
    private static async Task<IEnumerable<int>> VoucherStatuses(HttpClient c, long booking) =>
        (await Bk(c, booking))["vouchers"].AsArray().Select(v => (int)v["status"]);

    [Fact]
    public async Task BookingRequest_ApproveCreatesBooking_ReviewOnlyPending_RejectNeedsReason()
    {
        var (c, r) = (await factory.SignInAsync(), Api + "booking-requests");
        var (file, plan) = await PlotFile(c);
        var body = new { plotFileId = file, customerId = await Customer(c), paymentPlanConfigId = plan, bookingDate = DateTime.Today };
        Assert.False(await Ok(c, r, new { plotFileId = file, customerId = 999999 }));
        var id = await Id(Post(c, r, body));
        var other = await Id(Post(c, r, body));

        Assert.True(await Ok(c, $"{r}/{id}/approve", new { remarks = "ok" }));
        var request = await Get(c, $"{r}/{id}");
        Assert.Equal(1, (int)request["status"]);
        Assert.Equal(file, (long)(await Bk(c, request["bookingId"]))["plotFileId"]);
        Assert.False(await Ok(c, $"{r}/{id}/reject", new { reason = "no" }));
        Assert.False(await Ok(c, $"{r}/{other}/approve", new { }));

        Assert.Equal("Reason is required", (string)(await Post(c, $"{r}/{other}/reject", new { }))["message"]);
        Assert.True(await Ok(c, $"{r}/{other}/reject", new { reason = "taken" }));
        Assert.False(await Ok(c, $"{r}/{other}/approve", new { }));
        var rejected = await Get(c, $"{r}?status=Rejected");
        Assert.Contains(rejected["items"].AsArray(), x => (long)x["id"] == other && (string)x["remarks"] == "taken");
    }

    [Fact]
    public async Task DiscountRequest_TakenOffVouchersFromTheLastBack()
    {
        var c = await factory.SignInAsync();
        var (booking, _, _) = await Booking(c);
        await Pay(booking, 2, 100);
        Assert.False(await Ok(c, Api + "discount-requests", new { bookingId = booking, discountAmount = 901 }));

        Assert.True(await Approve(c, "discount-requests", new { bookingId = booking, discountAmount = 550 }));
        var b = await Bk(c, booking);
        Assert.Equal((550m, 450m), ((decimal)b["discountAmount"], (decimal)b["netPrice"]));
        Assert.Equal([100m, 250m, 100m, 0m], b["vouchers"].AsArray().Select(v => (decimal)v["amount"]));
        Assert.Equal([0, 0, 2, 3], await VoucherStatuses(c, booking));
    }

    [Fact]
    public async Task RefundRequest_CancelsUnpaidVouchers_AndFreesThePlot()
    {
        var c = await factory.SignInAsync();
        var (booking, file, _) = await Booking(c);
        Assert.False(await Ok(c, Api + "refund-requests", new { bookingId = booking, refundAmount = 50 }));
        await Pay(booking, 0, 100);

        Assert.True(await Approve(c, "refund-requests", new { bookingId = booking, refundAmount = 100 }));
        Assert.Equal(1, (int)(await Bk(c, booking))["status"]);
        Assert.Equal([2, 3, 3, 3], await VoucherStatuses(c, booking));
        var f = await Pf(c, file);
        Assert.Equal((0, null), ((int)f["status"], (long?)f["customerId"]));
    }

    [Fact]
    public async Task MergeRequest_KeepsFirstFile_MarksOthersMerged()
    {
        var c = await factory.SignInAsync();
        var (_, first, customer) = await Booking(c);
        var (second, secondFile, _) = await Booking(c, customer);
        var (_, foreign, _) = await Booking(c);
        Assert.False(await Ok(c, Api + "merge-requests", new { customerId = customer, plotFileIds = new[] { first } }));
        Assert.False(await Ok(c, Api + "merge-requests", new { customerId = customer, plotFileIds = new[] { first, foreign } }));

        Assert.True(await Approve(c, "merge-requests", new { customerId = customer, plotFileIds = new[] { first, secondFile } }));
        Assert.Equal(3, (int)(await Pf(c, secondFile))["status"]);
        Assert.Equal(2, (int)(await Bk(c, second))["status"]);
    }

    [Fact]
    public async Task TransferRequest_MovesBookingAndPlotToNewCustomer()
    {
        var c = await factory.SignInAsync();
        var (booking, file, from) = await Booking(c);
        var to = await Customer(c);
        Assert.False(await Ok(c, Api + "transfer-requests", new { bookingId = booking, fromCustomerId = to, toCustomerId = from }));

        Assert.True(await Approve(c, "transfer-requests", new { bookingId = booking, fromCustomerId = from, toCustomerId = to, transferFee = 50 }));
        Assert.Equal(to, (long)(await Bk(c, booking))["customerId"]);
        Assert.Equal(to, (long)(await Pf(c, file))["customerId"]);
    }

    [Fact]
    public async Task Dashboard_ReflectsCreatedData()
    {
        var c = await factory.SignInAsync();
        var (before, month) = (await Get(c, D + "counts"), (await Get(c, D + "upcoming-installments"))["months"][0]);
        var (booking, _, _) = await Booking(c);
        await Post(c, Api + "discount-requests", new { bookingId = booking, discountAmount = 10 });

        var (after, now) = (await Get(c, D + "counts"), (await Get(c, D + "upcoming-installments"))["months"][0]);
        foreach (var key in new[] { "totalPlotFiles", "bookedPlotFiles", "totalBookings", "activeBookings", "totalCustomers", "pendingRequests" })
            Assert.Equal((int)before[key] + 1, (int)after[key]);
        Assert.Equal(((int)month["count"] + 1, (decimal)month["unpaidAmount"] + 100), ((int)now["count"], (decimal)now["unpaidAmount"]));
        var pies = await Get(c, D + "pie-charts");
        Assert.Equal((int)after["totalPlotFiles"], pies["plotFilesByStatus"].AsArray().Sum(p => (int)p["value"]));
        Assert.Equal((int)after["activeBookings"], (int)pies["bookingsByStatus"][0]["value"]);
    }
}
