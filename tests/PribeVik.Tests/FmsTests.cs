using System.Net.Http.Json;
using System.Text.Json.Nodes;

namespace PribeVik.Tests;

[Collection("api")]
public class FmsTests(ApiFactory factory)
{
    private HttpClient client;
    private static string U => Guid.NewGuid().ToString("N")[..10];

    private async Task<JsonNode> Call(HttpMethod method, string url, object body = null)
    {
        client ??= await factory.SignInAsync();
        return await client.SendAsync(new(method, "api/" + url) { Content = body as HttpContent ?? (body == null ? null : JsonContent.Create(body)) }).Json();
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
        var body = new { bankName = "HBL", accountNumber = number, accountType = 1, openingBalance = 500m };
        var id = Id(await Post("fms/bank-accounts", body));
        Assert.Equal("Account number already exists", Msg(await Post("fms/bank-accounts", body)));
        Assert.True(Ok(await Put($"fms/bank-accounts/{id}", body with { bankName = "MCB" })));
        Assert.Equal("MCB", (string)(await Get($"fms/bank-accounts/{id}"))["result"]["bankName"]);
        Assert.Equal(1, (int)(await Get("fms/bank-accounts?keyword=" + number))["result"]["totalCount"]);
        Assert.True(Ok(await Delete($"fms/bank-accounts/{id}")));
        Assert.Equal("Bank account not found", Msg(await Get($"fms/bank-accounts/{id}")));
    }

    [Fact]
    public async Task GlAccounts()
    {
        var code = U;
        var parent = Id(await Post("fms/gl-accounts", new { code, name = "Assets" }));
        Assert.Equal("Code already exists", Msg(await Post("fms/gl-accounts", new { code, name = "Again" })));
        var child = Id(await Post("fms/gl-accounts", new { code = U, name = "Cash", parentAccountId = parent }));
        Assert.Equal("Assets", (string)(await Get($"fms/gl-accounts/{child}"))["result"]["parentAccountName"]);
        Assert.Equal(1, (int)(await Get("fms/gl-accounts?keyword=" + code))["result"]["totalCount"]);
        Assert.Equal("GL account has child accounts", Msg(await Delete($"fms/gl-accounts/{parent}")));
        Assert.True(Ok(await Put($"fms/gl-accounts/{child}", new { code = U, name = "Petty" })));
        Assert.True(Ok(await Delete($"fms/gl-accounts/{parent}")));
    }

    [Fact]
    public async Task GlPeriods()
    {
        var name = U;
        var id = Id(await Post("fms/gl-periods", new { name, startDate = "2101-01-01", endDate = "2101-01-31" }));
        var next = new { name = U, startDate = "2101-01-31", endDate = "2101-02-28" };
        Assert.Equal("Period overlaps another period", Msg(await Post("fms/gl-periods", next)));
        Assert.Equal("Start date must be before end date", Msg(await Post("fms/gl-periods", next with { endDate = "2101-01-01" })));
        Assert.True(Ok(await Put($"fms/gl-periods/{id}", new { name, startDate = "2101-01-01", endDate = "2101-01-30", status = 1 })));
        Assert.True(Ok(await Post("fms/gl-periods", next)));
        Assert.Equal(1, (int)(await Get("fms/gl-periods?keyword=" + name))["result"]["items"][0]["status"]);
        Assert.True(Ok(await Delete($"fms/gl-periods/{id}")));
    }

    [Fact]
    public async Task GlJournals()
    {
        var cash = Id(await Post("fms/gl-accounts", new { code = U, name = "Cash" }));
        var sales = Id(await Post("fms/gl-accounts", new { code = U, name = "Sales", accountType = 3 }));
        await Post("fms/gl-periods", new { name = U, startDate = "2102-01-01", endDate = "2102-12-31" });
        object Journal(decimal debit, decimal credit1, decimal credit2, int status = 0, string date = "2102-05-01") => new
        {
            journalDate = date, status,
            lines = new object[] { new { glAccountId = cash, debit, credit = credit1 }, new { glAccountId = sales, credit = credit2 } }
        };
        Assert.Equal("Total debit must equal total credit", Msg(await Post("fms/gl-journals", Journal(100, 0, 90))));
        Assert.Equal("Each line needs exactly one of debit or credit above zero", Msg(await Post("fms/gl-journals", Journal(100, 10, 90))));
        Assert.Equal("Journal date is not in an open period", Msg(await Post("fms/gl-journals", Journal(100, 0, 100, 0, "2103-05-01"))));

        var created = (await Post("fms/gl-journals", Journal(100, 0, 100)))["result"];
        var id = (long)created["id"];
        Assert.Equal("Sales", (string)(await Get($"fms/gl-journals/{id}"))["result"]["lines"][1]["glAccountName"]);
        Assert.Equal(100m, (decimal)(await Get("fms/gl-journals?keyword=" + created["journalNo"]))["result"]["items"][0]["totalDebit"]);
        Assert.Equal("GL account has journal lines", Msg(await Delete($"fms/gl-accounts/{cash}")));

        Assert.True(Ok(await Put($"fms/gl-journals/{id}", Journal(250, 0, 250, 1, "2102-06-01"))));
        Assert.Equal(250m, (decimal)(await Get($"fms/gl-journals/{id}"))["result"]["totalDebit"]);
        var notDraft = "Only a draft journal can be changed";
        Assert.Equal(notDraft, Msg(await Put($"fms/gl-journals/{id}", Journal(5, 0, 5))));
        Assert.Equal(notDraft, Msg(await Delete($"fms/gl-journals/{id}")));
        Assert.True(Ok(await Delete($"fms/gl-journals/{Id(await Post("fms/gl-journals", Journal(1, 0, 1)))}")));
    }

    [Fact]
    public async Task PaymentsSettleVoucher()
    {
        var u = U;
        var customer = Id(await Post("crm/customers", new MultipartFormDataContent { { new StringContent("Pay"), "FirstName" } }));
        var size = Id(await Post("esm/plot-sizes", new { name = u }));
        await Post("esm/base-price-rules", new { plotSizeId = size, basePrice = 5000, effectiveFrom = DateTime.Today, isActive = true });
        var file = Id(await Post("esm/plot-files", new { fileNo = u, plotNo = "1", plotSizeId = size, blockId = Id(await Post("esm/blocks", new { name = u, code = u })) }));
        var plan = Id(await Post("esm/payment-plan-configs", new { name = u, downPaymentPercentage = 20, numberOfInstallments = 1, installmentIntervalMonths = 1, isActive = true }));
        var booking = Id(await Post("esm/bookings", new { plotFileId = file, customerId = customer, paymentPlanConfigId = plan, bookingDate = DateTime.Today }));
        var voucher = (await Get($"esm/bookings/{booking}"))["result"]["vouchers"][0];
        async Task Voucher(int status, decimal paid, string date = null)
        {
            var v = (await Get($"esm/vouchers/{voucher["id"]}"))["result"];
            Assert.Equal((status, paid, date), ((int)v["status"], (decimal)v["paidAmount"], (string)v["paidDate"]));
        }
        object Pay(decimal amount, int clearingStatus = 1) => new { paymentDate = "2030-01-05", amount, voucherId = (long)voucher["id"], customerId = customer, instrumentNo = U, clearingStatus };

        Assert.Equal("Amount must be greater than zero", Msg(await Post("fms/payments", Pay(0))));
        var first = Id(await Post("fms/payments", Pay(400, 0)));
        await Voucher(0, 0);
        Assert.True(Ok(await Put($"fms/payments/{first}", Pay(400))));
        await Voucher(1, 400);
        Assert.Equal("Payment is above the voucher's unpaid amount", Msg(await Post("fms/payments", Pay(601))));
        var last = Id(await Post("fms/payments", Pay(600)));
        await Voucher(2, 1000, "2030-01-05T00:00:00");
        Assert.Equal((string)voucher["voucherNo"], (string)(await Get($"fms/payments/{last}"))["result"]["voucherNo"]);
        Assert.True(Ok(await Delete($"fms/payments/{last}")));
        await Voucher(1, 400);
    }

    [Fact]
    public async Task Lookups()
    {
        foreach (var route in new[] { "bank-account-types", "payment-statuses", "payment-instrument-methods", "payment-clearing-statuses",
            "gl-account-types", "gl-period-statuses", "gl-journal-source-types", "gl-journal-statuses", "payment-methods" })
            Assert.NotEmpty((await Get("fms/lookups/" + route))["result"].AsArray());
        Assert.Equal("Savings", (string)(await Get("fms/lookups/bank-account-types"))["result"][1]["name"]);
        var (number, code) = (U, U);
        await Post("fms/bank-accounts", new { bankName = "UBL", accountNumber = number });
        await Post("fms/gl-accounts", new { code, name = "Bank" });
        Assert.Contains($"UBL - {number}", (await Get("fms/lookups/bank-accounts"))["result"].AsArray().Select(n => (string)n["name"]));
        Assert.Contains($"{code} - Bank", (await Get("fms/lookups/gl-accounts"))["result"].AsArray().Select(n => (string)n["name"]));
    }
}
