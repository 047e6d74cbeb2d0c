using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Domain.Crm;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Tests;

[Collection("api")]
public class FmsTests(ApiFactory factory)
{
    private HttpClient client;
    private static string U => Guid.NewGuid().ToString("N")[..10];

    private async Task<JsonNode> Call(HttpMethod method, string url, object body = null)
    {
        client ??= await factory.SignInAsync();
        return await client.SendAsync(new(method, "api/fms/" + url) { Content = body == null ? null : JsonContent.Create(body) }).Json();
    }
    private Task<JsonNode> Post(string url, object body) => Call(HttpMethod.Post, url, body);
    private Task<JsonNode> Put(string url, object body) => Call(HttpMethod.Put, url, body);
    private Task<JsonNode> Get(string url) => Call(HttpMethod.Get, url);
    private Task<JsonNode> Delete(string url) => Call(HttpMethod.Delete, url);
    private static bool Ok(JsonNode n) => (bool)n["isSuccess"];
    private static long Id(JsonNode n) => (long)n["result"]["id"];
    private static string Msg(JsonNode n) => (string)n["message"];

    [Fact]
    public async Task BankAccounts()
    {
        var number = U;
        var body = new { bankName = "HBL", accountTitle = "Main", accountNumber = number, accountType = 1, openingBalance = 500m, isActive = true };
        var id = Id(await Post("bank-accounts", body));
        Assert.Equal("Account number already exists", Msg(await Post("bank-accounts", body)));
        Assert.True(Ok(await Put($"bank-accounts/{id}", body with { bankName = "MCB" })));
        var got = (await Get($"bank-accounts/{id}"))["result"];
        Assert.Equal("MCB", (string)got["bankName"]);
        Assert.Equal(500m, (decimal)got["openingBalance"]);
        Assert.Equal(1, (int)(await Get("bank-accounts?keyword=" + number))["result"]["totalCount"]);
        Assert.True(Ok(await Delete($"bank-accounts/{id}")));
        Assert.Equal("Bank account not found", Msg(await Get($"bank-accounts/{id}")));
    }

    [Fact]
    public async Task GlAccounts()
    {
        var code = U;
        var parent = Id(await Post("gl-accounts", new { code, name = "Assets", isActive = true }));
        Assert.Equal("Code already exists", Msg(await Post("gl-accounts", new { code, name = "Again" })));
        var child = Id(await Post("gl-accounts", new { code = U, name = "Cash", parentAccountId = parent }));
        Assert.Equal("Assets", (string)(await Get($"gl-accounts/{child}"))["result"]["parentAccountName"]);
        Assert.Equal(1, (int)(await Get("gl-accounts?keyword=" + code))["result"]["totalCount"]);
        Assert.Equal("GL account has child accounts", Msg(await Delete($"gl-accounts/{parent}")));
        Assert.True(Ok(await Put($"gl-accounts/{child}", new { code = U, name = "Petty cash", accountType = 0 })));
        Assert.True(Ok(await Delete($"gl-accounts/{parent}")));
    }

    [Fact]
    public async Task GlPeriods()
    {
        var name = U;
        var id = Id(await Post("gl-periods", new { name, startDate = "2101-01-01", endDate = "2101-01-31" }));
        var next = new { name = U, startDate = "2101-01-31", endDate = "2101-02-28" };
        Assert.Equal("Period overlaps another period", Msg(await Post("gl-periods", next)));
        Assert.Equal("Start date must be before end date", Msg(await Post("gl-periods", next with { endDate = "2101-01-01" })));
        Assert.True(Ok(await Put($"gl-periods/{id}", new { name, startDate = "2101-01-01", endDate = "2101-01-30", status = 1 })));
        Assert.True(Ok(await Post("gl-periods", next)));
        Assert.Equal(1, (int)(await Get("gl-periods?keyword=" + name))["result"]["items"][0]["status"]);
        Assert.True(Ok(await Delete($"gl-periods/{id}")));
    }

    [Fact]
    public async Task GlJournals()
    {
        var cash = Id(await Post("gl-accounts", new { code = U, name = "Cash" }));
        var sales = Id(await Post("gl-accounts", new { code = U, name = "Sales", accountType = 3 }));
        await Post("gl-periods", new { name = U, startDate = "2102-01-01", endDate = "2102-12-31" });
        object Journal(string date, decimal debit, decimal credit1, decimal credit2, int status = 0) => new
        {
            journalDate = date, description = "Sale", status,
            lines = new object[] { new { glAccountId = cash, debit, credit = credit1 }, new { glAccountId = sales, credit = credit2 } }
        };
        Assert.Equal("Total debit must equal total credit", Msg(await Post("gl-journals", Journal("2102-05-01", 100, 0, 90))));
        Assert.Equal("Each line needs exactly one of debit or credit above zero", Msg(await Post("gl-journals", Journal("2102-05-01", 100, 10, 90))));
        Assert.Equal("Journal date is not in an open period", Msg(await Post("gl-journals", Journal("2103-05-01", 100, 0, 100))));

        var created = (await Post("gl-journals", Journal("2102-05-01", 100, 0, 100)))["result"];
        var id = (long)created["id"];
        var got = (await Get($"gl-journals/{id}"))["result"];
        Assert.Equal(2, got["lines"].AsArray().Count);
        Assert.Equal("Sales", (string)got["lines"][1]["glAccountName"]);
        Assert.Equal(100m, (decimal)(await Get("gl-journals?keyword=" + created["journalNo"]))["result"]["items"][0]["totalDebit"]);
        Assert.Equal("GL account has journal lines", Msg(await Delete($"gl-accounts/{cash}")));

        Assert.True(Ok(await Put($"gl-journals/{id}", Journal("2102-06-01", 250, 0, 250, 1))));
        got = (await Get($"gl-journals/{id}"))["result"];
        Assert.Equal(250m, (decimal)got["totalDebit"]);
        Assert.Equal(2, got["lines"].AsArray().Count);
        Assert.Equal("Only a draft journal can be changed", Msg(await Put($"gl-journals/{id}", Journal("2102-06-01", 5, 0, 5))));
        Assert.Equal("Only a draft journal can be changed", Msg(await Delete($"gl-journals/{id}")));
        Assert.True(Ok(await Delete($"gl-journals/{Id(await Post("gl-journals", Journal("2102-07-01", 1, 0, 1)))}")));
    }

    [Fact]
    public async Task PaymentsSettleVoucher()
    {
        var voucher = await NewVoucher(1000);
        object Pay(decimal amount, int clearingStatus = 1) => new { paymentDate = "2030-01-05", amount, voucherId = voucher, paymentMethod = 1, instrumentMethod = 1, instrumentNo = U, clearingStatus };
        Assert.Equal("Amount must be greater than zero", Msg(await Post("payments", Pay(0))));
        var first = Id(await Post("payments", Pay(400, 0)));
        Assert.Equal(VoucherStatus.Pending, (await VoucherOf(voucher)).Status);
        Assert.True(Ok(await Put($"payments/{first}", Pay(400))));
        var v = await VoucherOf(voucher);
        Assert.Equal((VoucherStatus.PartiallyPaid, 400m), (v.Status, v.PaidAmount));
        Assert.Equal("Payment is above the voucher's unpaid amount", Msg(await Post("payments", Pay(601))));
        var last = await Post("payments", Pay(600));
        Assert.StartsWith("PAY-", (string)last["result"]["paymentNo"]);
        v = await VoucherOf(voucher);
        Assert.Equal((VoucherStatus.Paid, 1000m, new DateTime(2030, 1, 5)), (v.Status, v.PaidAmount, v.PaidDate));
        Assert.Equal(v.VoucherNo, (string)(await Get($"payments/{Id(last)}"))["result"]["voucherNo"]);
        Assert.True(Ok(await Delete($"payments/{Id(last)}")));
        v = await VoucherOf(voucher);
        Assert.Equal((VoucherStatus.PartiallyPaid, 400m, null), (v.Status, v.PaidAmount, v.PaidDate));
    }

    [Fact]
    public async Task Lookups()
    {
        foreach (var route in new[] { "bank-account-types", "payment-statuses", "payment-instrument-methods", "payment-clearing-statuses",
            "gl-account-types", "gl-period-statuses", "gl-journal-source-types", "gl-journal-statuses", "payment-methods" })
            Assert.NotEmpty((await Get("lookups/" + route))["result"].AsArray());
        Assert.Equal("Savings", (string)(await Get("lookups/bank-account-types"))["result"][1]["name"]);
        var (number, code) = (U, U);
        await Post("bank-accounts", new { bankName = "UBL", accountNumber = number });
        await Post("gl-accounts", new { code, name = "Bank" });
        Assert.Contains($"UBL - {number}", (await Get("lookups/bank-accounts"))["result"].AsArray().Select(n => (string)n["name"]));
        Assert.Contains($"{code} - Bank", (await Get("lookups/gl-accounts"))["result"].AsArray().Select(n => (string)n["name"]));
    }

    // No booking route yet: the voucher (and the booking it belongs to) is written straight to the database.
    private async Task<long> NewVoucher(decimal amount)
    {
        using var scope = factory.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var t = (await db.Tenants.FirstAsync()).Id;
        var n = U;
        var voucher = new Voucher
        {
            TenantId = t, VoucherNo = "V-" + n, Amount = amount, DueDate = DateTime.Today,
            Booking = new Booking
            {
                TenantId = t, BookingNo = n, Customer = new Customer { TenantId = t, FirstName = "Pay" },
                PaymentPlanConfig = new PaymentPlanConfig { TenantId = t, Name = n },
                PlotFile = new PlotFile { TenantId = t, FileNo = n, Block = new Block { TenantId = t, Name = n }, PlotSize = new PlotSize { TenantId = t, Name = n } }
            }
        };
        db.Vouchers.Add(voucher);
        await db.SaveChangesAsync();
        return voucher.Id;
    }

    private async Task<Voucher> VoucherOf(long id)
    {
        using var scope = factory.Services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Vouchers.AsNoTracking().FirstAsync(v => v.Id == id);
    }
}
