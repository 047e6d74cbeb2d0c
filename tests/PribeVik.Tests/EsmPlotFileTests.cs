using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Tests;

[Collection("api")]
public class EsmPlotFileTests(ApiFactory factory)
{
    private static string U() => Guid.NewGuid().ToString("N")[..10];
    private static Task<JsonNode> Post(HttpClient c, string url, object body) => c.PostAsJsonAsync(url, body).Json();
    private static async Task<long> Id(HttpClient c, string url, object body) => (long)(await Post(c, url, body))["result"]["id"];
    private static Task<JsonNode> Get(HttpClient c, string url) => c.GetAsync(url).Json();

    private record Setup(long Block, long Size, long Plan, long Customer, string Cnic);

    private static async Task<Setup> Prepare(HttpClient c)
    {
        var block = await Id(c, "api/esm/blocks", new { name = "Block " + U(), code = U() });
        var size = await Id(c, "api/esm/plot-sizes", new { name = "5 Marla " + U(), area = 5, areaUnit = "Marla", isActive = true });
        await Id(c, "api/esm/premium-rules", new { name = "Corner", featureType = 0, premiumPercentage = 10, isActive = true });
        foreach (var (price, days) in new[] { (500000, -30), (1000001, -1), (9999999, 30) })
            await Id(c, "api/esm/base-price-rules", new { plotSizeId = size, plotUseType = 0, basePrice = price, effectiveFrom = DateTime.Today.AddDays(days), isActive = true });
        var plan = await Id(c, "api/esm/payment-plan-configs", new { name = "Plan " + U(), downPaymentPercentage = 25, numberOfInstallments = 3, installmentIntervalMonths = 2, isActive = true });
        var cnic = U();
        var form = new MultipartFormDataContent { { new StringContent("Sara"), "FirstName" }, { new StringContent("Ahmed"), "LastName" }, { new StringContent(cnic), "CNIC" } };
        var customer = (long)(await c.PostAsync("api/crm/customers", form).Json())["result"]["id"];
        return new Setup(block, size, plan, customer, cnic);
    }

    private static Task<long> File(HttpClient c, Setup s, string fileNo, long? size = null) =>
        Id(c, "api/esm/plot-files", new { fileNo, blockId = s.Block, plotNo = "7", plotSizeId = size ?? s.Size, plotUseType = 0, features = new[] { 0 } });

    private static Task<JsonNode> Book(HttpClient c, Setup s, long file) =>
        Post(c, "api/esm/bookings", new { plotFileId = file, customerId = s.Customer, paymentPlanConfigId = s.Plan, bookingDate = "2025-01-15" });

    [Fact]
    public async Task PlotFiles_Crud_ReserveRelease_Report()
    {
        var c = await factory.SignInAsync();
        var s = await Prepare(c);
        string fa = "F" + U(), fb = "F" + U();
        long a = await File(c, s, fa), b = await File(c, s, fb);
        Assert.False((bool)(await Post(c, "api/esm/plot-files", new { fileNo = fa, blockId = s.Block, plotSizeId = s.Size }))["isSuccess"]);
        Assert.True((bool)(await c.PutAsJsonAsync($"api/esm/plot-files/{a}", new { fileNo = fa, blockId = s.Block, plotNo = "9", plotSizeId = s.Size, features = new[] { 0, 1 } }).Json())["isSuccess"]);
        var file = (await Get(c, $"api/esm/plot-files/{a}"))["result"];
        Assert.Equal(("9", 0, 2), ((string)file["plotNo"], (int)file["status"], file["features"].AsArray().Count));
        Assert.Equal(2, (int)(await Get(c, $"api/esm/plot-files?blockId={s.Block}&status=Available"))["result"]["totalCount"]);

        Assert.False((bool)(await Post(c, "api/esm/plot-files/reserve", new { plotFileIds = Array.Empty<long>() }))["isSuccess"]);
        Assert.True((bool)(await Post(c, "api/esm/plot-files/reserve", new { plotFileIds = new[] { b } }))["isSuccess"]);
        var refused = await Post(c, "api/esm/plot-files/reserve", new { plotFileIds = new[] { a, b } });
        Assert.False((bool)refused["isSuccess"]);
        Assert.Contains(fb, (string)refused["message"]);
        Assert.Equal(1, (int)(await Get(c, $"api/esm/plot-files?blockId={s.Block}&status=Available"))["result"]["totalCount"]);
        Assert.False((bool)(await Post(c, "api/esm/plot-files/release", new { plotFileIds = new[] { a, b } }))["isSuccess"]);
        Assert.True((bool)(await Post(c, "api/esm/plot-files/release", new { plotFileIds = new[] { b } }))["isSuccess"]);

        Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(await c.GetByteArrayAsync($"api/esm/plot-files/download-report?blockId={s.Block}")));
        Assert.Equal((byte)'P', (await c.GetByteArrayAsync("api/esm/plot-files/download-report?format=excel"))[0]);
        Assert.True((bool)(await c.DeleteAsync($"api/esm/plot-files/{b}").Json())["isSuccess"]);
    }

    [Fact]
    public async Task Bookings_PriceVouchers_Form_DeleteRules()
    {
        var c = await factory.SignInAsync();
        var s = await Prepare(c);
        var premium = (await Get(c, "api/esm/premium-rules?pageSize=1000"))["result"]["items"].AsArray()
            .Where(r => (bool)r["isActive"] && (int)r["featureType"] == 0).Sum(r => (decimal)r["premiumPercentage"]);
        var file = await File(c, s, "F" + U());
        var id = (long)(await Book(c, s, file))["result"]["id"];
        var booking = (await Get(c, $"api/esm/bookings/{id}"))["result"];
        var net = Math.Round(1000001m * (1 + premium / 100), 2);
        Assert.Equal((net, net), ((decimal)booking["totalPrice"], (decimal)booking["netPrice"]));
        var v = booking["vouchers"].AsArray();
        Assert.Equal(new[] { "2025-01-15", "2025-03-15", "2025-05-15", "2025-07-15" }, v.Select(x => ((string)x["dueDate"])[..10]));
        Assert.Equal(Math.Round(net * 0.25m, 2), (decimal)v[0]["amount"]);
        Assert.Equal((decimal)v[1]["amount"], (decimal)v[2]["amount"]);
        Assert.Equal(net, v.Sum(x => (decimal)x["amount"]));
        var plot = (await Get(c, $"api/esm/plot-files/{file}"))["result"];
        Assert.Equal((2, s.Customer), ((int)plot["status"], (long)plot["customerId"]));
        Assert.False((bool)(await Book(c, s, file))["isSuccess"]);
        Assert.False((bool)(await c.DeleteAsync($"api/esm/plot-files/{file}").Json())["isSuccess"]);
        Assert.Single((await Get(c, $"api/esm/plot-files/for-merge?customerId={s.Customer}"))["result"].AsArray());

        var unpriced = await Id(c, "api/esm/plot-sizes", new { name = "Size " + U(), area = 9, isActive = true });
        Assert.False((bool)(await Book(c, s, await File(c, s, "F" + U(), unpriced)))["isSuccess"]);

        Assert.True((bool)(await c.PutAsJsonAsync($"api/esm/bookings/{id}", new { notes = "corner" }).Json())["isSuccess"]);
        Assert.Equal(1, (int)(await Get(c, $"api/esm/bookings?keyword={booking["bookingNo"]}"))["result"]["totalCount"]);
        Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(await c.GetByteArrayAsync($"api/esm/bookings/{id}/download-form")));
        Assert.Equal((byte)'P', (await c.GetByteArrayAsync($"api/esm/bookings/{id}/download-form?format=Excel"))[0]);
        Assert.Equal(HttpStatusCode.NotFound, (await c.GetAsync("api/esm/bookings/999999/download-form")).StatusCode);
        Assert.Equal((byte)'P', (await c.GetByteArrayAsync("api/esm/bookings/download-report?format=excel"))[0]);

        await SetPaid((long)v[0]["id"], 100);
        Assert.False((bool)(await c.DeleteAsync($"api/esm/vouchers/{v[0]["id"]}").Json())["isSuccess"]);
        Assert.False((bool)(await c.DeleteAsync($"api/esm/bookings/{id}").Json())["isSuccess"]);
        await SetPaid((long)v[0]["id"], 0);
        Assert.True((bool)(await c.DeleteAsync($"api/esm/bookings/{id}").Json())["isSuccess"]);
        Assert.Empty((await Get(c, $"api/esm/vouchers/booking/{id}"))["result"].AsArray());
        plot = (await Get(c, $"api/esm/plot-files/{file}"))["result"];
        Assert.Equal((0, null), ((int)plot["status"], (long?)plot["customerId"]));
    }

    private async Task SetPaid(long voucher, decimal paid)
    {
        using var scope = factory.Services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Vouchers.Where(x => x.Id == voucher)
            .ExecuteUpdateAsync(x => x.SetProperty(p => p.PaidAmount, paid));
    }

    [Fact]
    public async Task Vouchers_ByBooking_Filters_Update_Delete()
    {
        var c = await factory.SignInAsync();
        var s = await Prepare(c);
        var id = (long)(await Book(c, s, await File(c, s, "F" + U())))["result"]["id"];
        var list = (await Get(c, $"api/esm/vouchers/booking/{id}"))["result"].AsArray();
        Assert.Equal(4, list.Count);
        Assert.Equal(3, (int)(await Get(c, $"api/esm/vouchers?bookingId={id}&voucherType=Installment"))["result"]["totalCount"]);
        Assert.Equal(2, (int)(await Get(c, $"api/esm/vouchers?bookingId={id}&dueDateFrom=2025-02-01&dueDateTo=2025-06-01"))["result"]["totalCount"]);
        var last = list[3]["id"];
        Assert.True((bool)(await c.PutAsJsonAsync($"api/esm/vouchers/{last}", new { amount = 5, dueDate = "2026-01-01", status = 2 }).Json())["isSuccess"]);
        var voucher = (await Get(c, $"api/esm/vouchers/{last}"))["result"];
        Assert.Equal((5m, 2), ((decimal)voucher["amount"], (int)voucher["status"]));
        Assert.True((bool)(await c.DeleteAsync($"api/esm/vouchers/{last}").Json())["isSuccess"]);
        Assert.Equal(3, (await Get(c, $"api/esm/vouchers/booking/{id}"))["result"].AsArray().Count);
    }

    [Fact]
    public async Task Allocations_DuplicateActiveRefused_MyAllocations()
    {
        var c = await factory.SignInAsync();
        var login = await Post(factory.CreateClient(), "api/iam/users/authenticate", new { email = ApiFactory.AdminEmail, password = ApiFactory.AdminPassword });
        var user = (long)login["result"]["userId"];
        var s = await Prepare(c);
        var fileNo = "F" + U();
        var file = await File(c, s, fileNo);
        var created = (await Post(c, "api/esm/plot-file-user-allocations", new { plotFileId = file, userId = user, notes = "n" }))["result"];
        Assert.Equal((fileNo, (string)login["result"]["fullName"]), ((string)created["fileNo"], (string)created["userName"]));
        Assert.False((bool)(await Post(c, "api/esm/plot-file-user-allocations", new { plotFileId = file, userId = user }))["isSuccess"]);
        Assert.False((bool)(await Post(c, "api/esm/plot-file-user-allocations", new { plotFileId = file, userId = 999999 }))["isSuccess"]);
        Assert.Equal(1, (int)(await Get(c, $"api/esm/plot-file-user-allocations/my-allocations?plotFileId={file}"))["result"]["totalCount"]);
        Assert.Equal(1, (int)(await Get(c, $"api/esm/plot-file-user-allocations?plotFileId={file}&userId={user}"))["result"]["totalCount"]);
        Assert.True((bool)(await c.PutAsJsonAsync($"api/esm/plot-file-user-allocations/{created["id"]}", new { plotFileId = file, userId = user, isActive = false }).Json())["isSuccess"]);
        Assert.True((bool)(await Post(c, "api/esm/plot-file-user-allocations", new { plotFileId = file, userId = user }))["isSuccess"]);
        Assert.Equal(2, (await Get(c, $"api/esm/plot-file-user-allocations/by-plot-file/{file}"))["result"].AsArray().Count);
        Assert.True((bool)(await c.DeleteAsync($"api/esm/plot-file-user-allocations/{created["id"]}").Json())["isSuccess"]);
        Assert.False((bool)(await Get(c, $"api/esm/plot-file-user-allocations/{created["id"]}"))["isSuccess"]);
    }

    [Fact]
    public async Task Lookups_FixedAndSearchable()
    {
        var c = await factory.SignInAsync();
        var s = await Prepare(c);
        var fileNo = "F" + U();
        await File(c, s, fileNo);
        await Id(c, "api/esm/block-streets", new { blockId = s.Block, name = "Street " + U(), code = U() });
        Assert.Equal("Corner", (string)(await Get(c, "api/esm/lookups/feature-types"))["result"][0]["name"]);
        foreach (var (route, count) in new[] { ("voucher-types", 2), ("voucher-statuses", 4), ("plot-file-statuses", 4), ("plot-use-types", 2) })
            Assert.Equal(count, (await Get(c, $"api/esm/lookups/{route}"))["result"].AsArray().Count);
        Assert.Equal(fileNo, (string)(await Get(c, $"api/esm/lookups/plot-files?search={fileNo}"))["result"].AsArray().Single()["fileNo"]);
        Assert.Single((await Get(c, "api/esm/lookups/blocks?search=Block&pageSize=1"))["result"].AsArray());
        Assert.Single((await Get(c, $"api/esm/lookups/block-streets?blockId={s.Block}"))["result"].AsArray());
        Assert.Single((await Get(c, "api/esm/lookups/payment-plans?search=Plan&pageSize=1"))["result"].AsArray());
        var customer = (await Get(c, $"api/esm/lookups/customers?search={s.Cnic}"))["result"].AsArray().Single();
        Assert.Equal(("Sara Ahmed", s.Customer), ((string)customer["displayName"], (long)customer["id"]));
    }
}
