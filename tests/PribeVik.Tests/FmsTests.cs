/*
 * Exercises the finance endpoints for bank accounts, GL accounts, GL periods and journals, and
 * payments against booking vouchers. It asserts success flags, exact refusal messages and computed
 * fields. Call signs in lazily on first use and keeps that client, so all calls in an instance
 * share one session. An HttpContent body is sent as is and any other body, including null, is
 * wrapped as JSON. Get unwraps result. Routes starting with ../ reach the estate and customer APIs
 * from the finance base path.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;

namespace PribeVik.Tests;

[Collection("api")]
public class FmsTests(ApiFactory factory)
{
    HttpClient client;
    /// <summary>
    /// Yields a fresh ten-character GUID prefix on every read, so tests copy it into a local when
    /// the same value is needed twice.
    /// </summary>
    static string U => Guid.NewGuid().ToString("N")[..10];

    async Task<JsonNode> Call(string method, string url, object body = null)
    {
        // Signs in only while no client exists; later calls reuse the first one.
        client ??= await factory.SignInAsync();
        // A null body still goes through JsonContent.Create, so GET and DELETE requests carry a
        // JSON null body.
        return await client.SendAsync(new(new(method), "api/fms/" + url) { Content = body as HttpContent ?? JsonContent.Create(body) }).Json();
    }
    Task<JsonNode> Post(string url, object body) => Call("POST", url, body);
    Task<JsonNode> Put(string url, object body) => Call("PUT", url, body);
    Task<JsonNode> Delete(string url) => Call("DELETE", url);
    async Task<JsonNode> Get(string url) => (await Call("GET", url))["result"];
    /// <summary>
    /// Returns the lookup result as raw JSON text so that tests can assert on substrings.
    /// </summary>
    async Task<string> Lookup(string name) => (await Get("lookups/" + name)).ToJsonString();
    static long Id(JsonNode n) => (long)n["result"]["id"];
    static void Ok(JsonNode n) => Assert.True((bool)n["isSuccess"]);
    static void Refused(string message, JsonNode n) => Assert.Equal(message, (string)n["message"]);

    [Fact]
    public async Task BankAccounts()
    {
        // The account number is the uniqueness key, so posting the same body twice must be
        // refused.
        var body = new { bankName = "HBL", accountNumber = U };
        var id = Id(await Post("bank-accounts", body));
        Refused("Account number already exists", await Post("bank-accounts", body));
        await Put($"bank-accounts/{id}", body with { bankName = "MCB" });
        Assert.Equal("MCB", (string)(await Get($"bank-accounts/{id}"))["bankName"]);
        Assert.Equal(1, (int)(await Get("bank-accounts?keyword=" + body.accountNumber))["totalCount"]);
        // Lookup labels join the bank name and the account number with " - ", and must reflect the
        // update to MCB.
        Assert.Contains("MCB - " + body.accountNumber, await Lookup("bank-accounts"));
        Ok(await Delete($"bank-accounts/{id}"));
        // The account-type lookup must contain an entry with id 1 named Savings, in exactly this
        // JSON form.
        Assert.Contains("""{"id":1,"name":"Savings"}""", await Lookup("bank-account-types"));
    }

    [Fact]
    public async Task GlAccounts()
    {
        var code = U;
        var parent = Id(await Post("gl-accounts", new { code, name = "Assets" }));
        // The child has no name of its own and its detail must expose the parent's name.
        var child = Id(await Post("gl-accounts", new { code = U, parentAccountId = parent }));
        Assert.Equal("Assets", (string)(await Get($"gl-accounts/{child}"))["parentAccountName"]);
        Assert.Equal(1, (int)(await Get("gl-accounts?keyword=" + code))["totalCount"]);
        Assert.Contains(code + " - Assets", await Lookup("gl-accounts"));
        // A parent with children can't be deleted. Updating the child without parentAccountId is
        // then expected to free the parent for deletion.
        Refused("GL account has child accounts", await Delete($"gl-accounts/{parent}"));
        await Put($"gl-accounts/{child}", new { code = U });
        Ok(await Delete($"gl-accounts/{parent}"));
    }

    [Fact]
    public async Task GlPeriodsAndJournals()
    {
        var name = U;
        var id = Id(await Post("gl-periods", new { name, startDate = "2101-01-01", endDate = "2101-01-31" }));
        // Starts on the same day the first period ends, so the two periods overlap by one day and
        // the second is refused.
        var next = new { startDate = "2101-01-31", endDate = "2101-02-28" };
        Refused("Period overlaps another period", await Post("gl-periods", next));
        // Status 1 set here is read back from the keyword list before the period is deleted.
        await Put($"gl-periods/{id}", new { name, startDate = "2101-01-01", endDate = "2101-01-30", status = 1 });
        Assert.Equal(1, (int)(await Get("gl-periods?keyword=" + name))["items"][0]["status"]);
        Ok(await Delete($"gl-periods/{id}"));

        var cash = Id(await Post("gl-accounts", new { code = U, name = "Cash" }));
        // Builds a two-line journal on the Cash account. The first line holds the debit plus an
        // optional extra credit, and the second line holds the credit: for example, J(100, 90, 10)
        // gives a debit of 100 against credits of 10 and 90.
        object J(decimal debit, decimal credit, decimal extra = 0, int status = 0) => new { journalDate = "2101-02-10", status,
            lines = new object[] { new { glAccountId = cash, debit, credit = extra }, new { glAccountId = cash, credit } } };
        // Refused because no period covers the journal date: the only period was deleted, and next
        // isn't created until after this check.
        Refused("Journal date is not in an open period", await Post("gl-journals", J(1, 1)));
        await Post("gl-periods", next);
        // A debit of 100 against a credit of 90 is unbalanced.
        Refused("Total debit must equal total credit", await Post("gl-journals", J(100, 90)));
        // The extra 10 balances both totals at 100, but the first line then has both a debit and a
        // credit, which a different rule refuses.
        Refused("Each line needs exactly one of debit or credit above zero", await Post("gl-journals", J(100, 90, 10)));
        // The amounts balance, but glAccountId 0 on the second line must fail the account check.
        Refused("GL account not found", await Post("gl-journals", new { journalDate = "2101-02-10", lines = new object[] { new { glAccountId = cash, debit = 1 }, new { glAccountId = 0, credit = 1 } } }));

        var journal = (await Post("gl-journals", J(1, 1)))["result"];
        id = (long)journal["id"];
        Assert.Equal("Cash", (string)(await Get($"gl-journals/{id}"))["lines"][1]["glAccountName"]);
        // Status 1 with new totals of 250. After this the journal is no longer a draft, so further
        // changes and deletes are refused.
        await Put($"gl-journals/{id}", J(250, 250, status: 1));
        Assert.Equal(250m, (decimal)(await Get("gl-journals?keyword=" + journal["journalNo"]))["items"][0]["totalDebit"]);
        Refused("Only a draft journal can be changed", await Put($"gl-journals/{id}", J(5, 5)));
        Refused("Only a draft journal can be changed", await Delete($"gl-journals/{id}"));
        // A fresh journal with the default status 0 is a draft and can still be deleted.
        Ok(await Delete($"gl-journals/{Id(await Post("gl-journals", J(1, 1)))}"));
    }

    [Fact]
    public async Task PaymentsSettleVoucher()
    {
        var u = U;
        // The booking needs a priced plot size, a plot file on a block, a customer posted as an
        // empty form (sent as is by Call), and a plan with a 100 percent down payment.
        var size = Id(await Post("../esm/plot-sizes", new { }));
        await Post("../esm/base-price-rules", new { plotSizeId = size, basePrice = 1000, isActive = true });
        // With a base price of 1000 and full down payment, the first voucher is settled by the 400
        // and 600 payments below.
        var booking = Id(await Post("../esm/bookings", new
        {
            plotFileId = Id(await Post("../esm/plot-files", new { fileNo = u, plotSizeId = size, blockId = Id(await Post("../esm/blocks", new { })) })),
            customerId = Id(await Post("../crm/customers", new FormUrlEncodedContent([]))),
            paymentPlanConfigId = Id(await Post("../esm/payment-plan-configs", new { downPaymentPercentage = 100, installmentIntervalMonths = 1, isActive = true }))
        }));
        var voucherId = (long)(await Get($"../esm/bookings/{booking}"))["vouchers"][0]["id"];
        // Checks status, paid amount and paid date together. In this test, status is 0 with
        // nothing paid, 1 after part payment, and 2 with a date once the voucher is paid in full.
        async Task Voucher(int status, decimal paid, string date = null)
        {
            var v = await Get($"../esm/vouchers/{voucherId}");
            Assert.Equal((status, paid, date), ((int)v["status"], (decimal)v["paidAmount"], (string)v["paidDate"]));
        }
        // clearingStatus defaults to 1; only payments with that status count towards the voucher.
        object Pay(decimal amount, int clearingStatus = 1) => new { paymentDate = "2030-01-05", amount, voucherId, instrumentNo = u, clearingStatus };

        // An uncleared 400 leaves the voucher unchanged until the update clears it.
        var first = Id(await Post("payments", Pay(400, 0)));
        await Voucher(0, 0);
        await Put($"payments/{first}", Pay(400));
        await Voucher(1, 400);
        // After 400 has cleared, 600 is unpaid, so 601 is refused.
        Refused("Payment is above the voucher's unpaid amount", await Post("payments", Pay(601)));
        // An uncleared 600 cheque is still accepted and doesn't reserve the amount. The cleared
        // 600 after it completes the 1000 and stamps the payment date.
        var cheque = Id(await Post("payments", Pay(600, 0)));
        var last = Id(await Post("payments", Pay(600)));
        await Voucher(2, 1000, "2030-01-05T00:00:00");
        // Moving the cheque to clearing status 2 succeeds and leaves the cleared 600 payment
        // unchanged.
        Ok(await Put($"payments/{cheque}", Pay(600, 2)));
        Assert.Equal(600m, (decimal)(await Get($"payments/{last}"))["amount"]);
        Assert.EndsWith("-00", (string)(await Get("payments?keyword=" + u))["items"][0]["voucherNo"]);
        // Deleting the cleared 600 returns the voucher to part paid at 400 with no paid date.
        await Delete($"payments/{last}");
        await Voucher(1, 400);
    }
}
