using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Tests;

[Collection("api")]
public class EsmPlotFileTests(ApiFactory factory)
{
    private const string E = "api/esm/", P = E + "plot-files", A = E + "plot-file-user-allocations", V = E + "vouchers", B = E + "bookings", L = E + "lookups";
    private string U() => Guid.NewGuid().ToString("N")[..10];
    private Task<JsonNode> Post(string url, object body) => c.PostAsJsonAsync(url, body).Json();
    private async Task<long> Id(string url, object body) => (long)(await Post(url, body))["result"]["id"];
    private async Task<JsonNode> R(string url) => (await c.GetAsync(url).Json())["result"];
    private async Task<JsonArray> Arr(string url) => (await R(url)).AsArray();
    private async Task<bool> Ok(Task<JsonNode> call) => (bool)(await call)["isSuccess"];
    private Task<bool> Del(string url) => Ok(c.DeleteAsync(url).Json());
    private Task<bool> Put(string url, object body) => Ok(c.PutAsJsonAsync(url, body).Json());
    private async Task<int> Count(string url) => (int)(await R(url))["totalCount"];
    private async Task<string> Head(string url) => System.Text.Encoding.ASCII.GetString(await c.GetByteArrayAsync(url))[..2];

    private HttpClient c;
    private Setup s;

    private record Setup(long Block, long Size, long Plan, long Customer, string Cnic);

    private async Task Start()
    {
        c = await factory.SignInAsync();
        var block = await Id(E + "blocks", new { name = "Block " + U(), code = U() });
        var size = await Id(E + "plot-sizes", new { name = U(), area = 5 });
        await Id(E + "premium-rules", new { name = "Corner", featureType = 0, premiumPercentage = 10, isActive = true });
        foreach (var (price, days) in new[] { (500000, -30), (1000001, -1), (9999999, 30) })
            await Id(E + "base-price-rules", new { plotSizeId = size, basePrice = price, effectiveFrom = DateTime.Today.AddDays(days), isActive = true });
        var plan = await Id(E + "payment-plan-configs", new { name = "Plan " + U(), downPaymentPercentage = 25, numberOfInstallments = 3, installmentIntervalMonths = 2, isActive = true });
        var cnic = U();
        var form = new MultipartFormDataContent { { new StringContent("Sara"), "FirstName" }, { new StringContent("Ahmed"), "LastName" }, { new StringContent(cnic), "CNIC" } };
        s = new Setup(block, size, plan, (long)(await c.PostAsync("api/crm/customers", form).Json())["result"]["id"], cnic);
    }

    private Task<long> File(string fileNo, long? size = null) =>
        Id(P, new { fileNo, blockId = s.Block, plotNo = "7", plotSizeId = size ?? s.Size, features = new[] { 0 } });

    private Task<JsonNode> Book(long file) =>
        Post(B, new { plotFileId = file, customerId = s.Customer, paymentPlanConfigId = s.Plan, bookingDate = "2025-01-15" });

    [Fact]
    public async Task PlotFiles()
    {
        await Start();
        string fa = "F" + U(), fb = "F" + U();
        long a = await File(fa), b = await File(fb);
        Assert.False(await Ok(Post(P, new { fileNo = fa })));
        Assert.True(await Put($"{P}/{a}", new { fileNo = fa, blockId = s.Block, plotNo = "9", plotSizeId = s.Size, features = new[] { 0, 1 } }));
        var file = await R($"{P}/{a}");
        Assert.Equal(("9", 0, 2), ((string)file["plotNo"], (int)file["status"], file["features"].AsArray().Count));
        Assert.Equal(2, await Count($"{P}?blockId={s.Block}&status=Available"));

        Assert.False(await Ok(Post($"{P}/reserve", new { plotFileIds = Array.Empty<long>() })));
        Assert.True(await Ok(Post($"{P}/reserve", new { plotFileIds = new[] { b } })));
        var refused = await Post($"{P}/reserve", new { plotFileIds = new[] { a, b } });
        Assert.Equal((false, true), ((bool)refused["isSuccess"], ((string)refused["message"]).Contains(fb)));
        Assert.Equal(1, await Count($"{P}?blockId={s.Block}&status=Available"));
        Assert.True(await Ok(Post($"{P}/release", new { plotFileIds = new[] { b } })));

        Assert.Equal("%P", await Head($"{P}/download-report?blockId={s.Block}"));
        Assert.Equal("PK", await Head($"{P}/download-report?format=excel"));
        Assert.True(await Del($"{P}/{b}"));
    }

    [Fact]
    public async Task Bookings()
    {
        await Start();
        var premium = (await R(E + "premium-rules?pageSize=1000"))["items"].AsArray()
            .Where(r => (bool)r["isActive"] && (int)r["featureType"] == 0).Sum(r => (decimal)r["premiumPercentage"]);
        var file = await File("F" + U());
        var id = (long)(await Book(file))["result"]["id"];
        var booking = await R($"{B}/{id}");
        var net = Math.Round(1000001m * (1 + premium / 100), 2);
        Assert.Equal((net, net), ((decimal)booking["totalPrice"], (decimal)booking["netPrice"]));
        var v = booking["vouchers"].AsArray();
        Assert.Equal("01-15 03-15 05-15 07-15", string.Join(" ", v.Select(x => ((string)x["dueDate"])[5..10])));
        Assert.Equal((Math.Round(net * 0.25m, 2), (decimal)v[1]["amount"]), ((decimal)v[0]["amount"], (decimal)v[2]["amount"]));
        Assert.Equal(net, v.Sum(x => (decimal)x["amount"]));
        var plot = await R($"{P}/{file}");
        Assert.Equal((2, s.Customer), ((int)plot["status"], (long)plot["customerId"]));
        Assert.False(await Ok(Book(file)));
        Assert.False(await Del($"{P}/{file}"));
        Assert.Single(await Arr($"{P}/for-merge?customerId={s.Customer}"));
        var unpriced = await Id(E + "plot-sizes", new { name = U(), area = 9 });
        Assert.False(await Ok(Book(await File("F" + U(), unpriced))));

        Assert.True(await Put($"{B}/{id}", new { notes = "corner" }));
        Assert.Equal(1, await Count($"{B}?keyword={booking["bookingNo"]}"));
        Assert.Equal("%P", await Head($"{B}/{id}/download-form"));
        Assert.Equal("PK", await Head($"{B}/{id}/download-form?format=Excel"));
        Assert.Equal(404, (int)(await c.GetAsync($"{B}/999999/download-form")).StatusCode);
        Assert.Equal("PK", await Head($"{B}/download-report?format=excel"));

        await SetPaid((long)v[0]["id"], 100);
        Assert.False(await Del($"{V}/{v[0]["id"]}"));
        Assert.False(await Del($"{B}/{id}"));
        await SetPaid((long)v[0]["id"], 0);
        Assert.True(await Del($"{B}/{id}"));
        Assert.Empty(await Arr($"{V}/booking/{id}"));
        plot = await R($"{P}/{file}");
        Assert.Equal((0, null), ((int)plot["status"], (long?)plot["customerId"]));
    }

    private async Task SetPaid(long voucher, decimal paid)
    {
        using var scope = factory.Services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Vouchers.Where(x => x.Id == voucher)
            .ExecuteUpdateAsync(x => x.SetProperty(p => p.PaidAmount, paid));
    }

    [Fact]
    public async Task Vouchers()
    {
        await Start();
        var id = (long)(await Book(await File("F" + U())))["result"]["id"];
        var list = await Arr($"{V}/booking/{id}");
        Assert.Equal(4, list.Count);
        Assert.Equal(3, await Count($"{V}?bookingId={id}&voucherType=Installment"));
        Assert.Equal(2, await Count($"{V}?bookingId={id}&dueDateFrom=2025-02-01&dueDateTo=2025-06-01"));
        var last = list[3]["id"];
        Assert.True(await Put($"{V}/{last}", new { amount = 5, dueDate = "2026-01-01", status = 2 }));
        var voucher = await R($"{V}/{last}");
        Assert.Equal((5m, 2), ((decimal)voucher["amount"], (int)voucher["status"]));
        Assert.True(await Del($"{V}/{last}"));
    }

    [Fact]
    public async Task Allocations()
    {
        await Start();
        var login = (await factory.CreateClient().PostAsJsonAsync("api/iam/users/authenticate", new { email = ApiFactory.AdminEmail, password = ApiFactory.AdminPassword }).Json())["result"];
        var user = (long)login["userId"];
        var fileNo = "F" + U();
        var file = await File(fileNo);
        var created = (await Post(A, new { plotFileId = file, userId = user }))["result"];
        Assert.Equal((fileNo, (string)login["fullName"]), ((string)created["fileNo"], (string)created["userName"]));
        Assert.False(await Ok(Post(A, new { plotFileId = file, userId = user })));
        Assert.False(await Ok(Post(A, new { plotFileId = file, userId = 999999 })));
        Assert.Equal(1, await Count($"{A}/my-allocations?plotFileId={file}"));
        Assert.Equal(1, await Count($"{A}?plotFileId={file}&userId={user}"));
        Assert.True(await Put($"{A}/{created["id"]}", new { plotFileId = file, userId = user, isActive = false }));
        Assert.True(await Ok(Post(A, new { plotFileId = file, userId = user })));
        Assert.Equal(2, (await Arr($"{A}/by-plot-file/{file}")).Count);
        Assert.True(await Del($"{A}/{created["id"]}"));
    }

    [Fact]
    public async Task Lookups()
    {
        await Start();
        var fileNo = "F" + U();
        await File(fileNo);
        await Id(E + "block-streets", new { blockId = s.Block, name = U(), code = U() });
        Assert.Equal("Corner", (string)(await Arr($"{L}/feature-types"))[0]["name"]);
        foreach (var (route, count) in new[] { ("voucher-types", 2), ("voucher-statuses", 4), ("plot-file-statuses", 4), ("plot-use-types", 2) })
            Assert.Equal(count, (await Arr($"{L}/{route}")).Count);
        Assert.Equal(fileNo, (string)(await Arr($"{L}/plot-files?search={fileNo}")).Single()["fileNo"]);
        Assert.Single(await Arr($"{L}/blocks?search=Block&pageSize=1"));
        Assert.Single(await Arr($"{L}/block-streets?blockId={s.Block}"));
        Assert.Single(await Arr($"{L}/payment-plans?search=Plan&pageSize=1"));
        var customer = (await Arr($"{L}/customers?search={s.Cnic}")).Single();
        Assert.Equal(("Sara Ahmed", s.Customer), ((string)customer["displayName"], (long)customer["id"]));
    }
}
