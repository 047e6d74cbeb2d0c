/*
 * Exercises the ESM plot-file, booking, voucher, allocation and lookup endpoints. Start builds
 * fresh master data for each test: a block, a plot size with three dated base prices, a payment
 * plan and a customer, all named with one random string so that searches find only this test's
 * records. File and Book then create plot files and bookings on top of that data, whose ids the
 * fields hold for the test's duration.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using static Xunit.Assert;

namespace PribeVik.Tests;

[Collection("api")]
public class EsmPlotFileTests(ApiFactory factory)
{
    /// <summary>
    /// Route prefixes for plot files, allocations, vouchers, bookings and lookups, all in the esm
    /// area.
    /// </summary>
    const string E = "api/esm/", P = E + "plot-files", A = E + "plot-file-user-allocations", V = E + "vouchers", B = E + "bookings", L = E + "lookups/";
    HttpClient c;
    long block, size, plan, cust;
    string who;

    static string U() => Guid.NewGuid().ToString("N")[..10];
    Task<JsonNode> Post(string u, object body) => c.PostAsJsonAsync(u, body).Json();
    async Task<long> Id(string u, object body) => (long)(await Post(u, body))["result"]["id"];
    async Task<JsonNode> R(string u) => (await c.GetAsync(u).Json())["result"];
    async Task<JsonArray> Arr(string u) => (await R(u)).AsArray();
    async Task<bool> Ok(Task<JsonNode> call) => (bool)(await call)["isSuccess"];
    Task<bool> Del(string u) => Ok(c.DeleteAsync(u).Json());
    Task<bool> Put(string u, object body) => Ok(c.PutAsJsonAsync(u, body).Json());
    async Task<int> Count(string u) => (int)(await R(u))["totalCount"];
    /// <summary>
    /// Reads only the first byte of a download: '%' starts a PDF, and 'P' starts the zip signature
    /// of an .xlsx.
    /// </summary>
    async Task<char> Head(string u) => (char)(await c.GetByteArrayAsync(u))[0];
    /// <summary>
    /// Posts the ids to an action route such as reserve or release.
    /// </summary>
    Task<bool> Move(string op, params long[] ids) => Ok(Post($"{P}/{op}", new { plotFileIds = ids }));
    /// <summary>
    /// Each plot file gets plot number 7 and feature 0, the feature type the premium rule in
    /// Bookings is written for; sz overrides the plot size.
    /// </summary>
    Task<long> File(string fileNo, long? sz = null) => Id(P, new { fileNo, blockId = block, plotNo = "7", plotSizeId = sz ?? size, features = new[] { 0 } });
    /// <summary>
    /// The booking date is fixed so that voucher due dates can be checked against exact days.
    /// </summary>
    Task<JsonNode> Book(long file) => Post(B, new { plotFileId = file, customerId = cust, paymentPlanConfigId = plan, bookingDate = "2025-01-15" });

    async Task Start()
    {
        c = await factory.SignInAsync();
        who = U();
        block = await Id(E + "blocks", new { name = who });
        size = await Id(E + "plot-sizes", new { name = who, area = 5 });
        // Three prices for the same size, effective 30 days ago, yesterday and in 30 days;
        // Bookings expects 1000001, the latest one already in effect.
        foreach (var (price, days) in new[] { (500000, -30), (1000001, -1), (9999999, 30) })
            await Id(E + "base-price-rules", new { plotSizeId = size, basePrice = price, effectiveFrom = DateTime.Today.AddDays(days), isActive = true });
        // 25% down, then 3 installments 2 months apart, which Bookings and Vouchers check through
        // the due dates.
        plan = await Id(E + "payment-plan-configs", new { name = who, downPaymentPercentage = 25, numberOfInstallments = 3, installmentIntervalMonths = 2, isActive = true });
        // The customer is posted as a URL-encoded form, not as JSON.
        cust = (long)(await c.PostAsync("api/crm/customers", new FormUrlEncodedContent([new("FirstName", who), new("LastName", "Ahmed")])).Json())["result"]["id"];
    }

    [Fact]
    public async Task PlotFiles()
    {
        await Start();
        long a = await File(who), b = await File(U());
        // The edit reuses a's file number: a may keep its own number, while b is refused the
        // duplicate.
        var edit = new { fileNo = who, blockId = block, plotNo = "9", plotSizeId = size, features = new[] { 0, 1 } };
        True(await Put($"{P}/{a}", edit));
        False(await Put($"{P}/{b}", edit));
        Equal(2, (await R($"{P}/{a}"))["features"].AsArray().Count);
        False(await Move("reserve"));
        True(await Move("reserve", b));
        // The request fails as a whole because b is already reserved, so a stays available and one
        // plot in the block counts as Available.
        False(await Move("reserve", a, b));
        Equal(1, await Count($"{P}?blockId={block}&status=Available"));
        True(await Move("release", b));
        Equal('P', await Head($"{P}/download-report?format=excel"));
        // Strings in an .xlsx live in xl/sharedStrings.xml; a's two features show up there joined
        // by a comma and a space, the way ReportGenerator.Format writes collections.
        Contains("Corner, ParkFacing", new StreamReader(new System.IO.Compression.ZipArchive(new MemoryStream(await c.GetByteArrayAsync($"{P}/download-report?format=excel&keyword={who}"))).GetEntry("xl/sharedStrings.xml").Open()).ReadToEnd());
        True(await Del($"{P}/{b}"));
    }

    [Fact]
    public async Task Bookings()
    {
        await Start();
        await Id(E + "premium-rules", new { name = who, featureType = 0, premiumPercentage = 10, isActive = true });
        // net adds up every active premium for feature type 0, not only the one just created,
        // because the shared database may hold others. With the 10% rule alone it is 1000001 ×
        // 1.10 = 1100001.10.
        var net = Math.Round(1000001m * (1 + (await R(E + "premium-rules?pageSize=999"))["items"].AsArray()
            .Where(r => (bool)r["isActive"] && (int)r["featureType"] == 0).Sum(r => (decimal)r["premiumPercentage"]) / 100), 2);
        var file = await File(U());
        var id = (long)(await Book(file))["result"]["id"];
        // A customer with a booking cannot be deleted.
        False(await Del("api/crm/customers/" + cust));
        var booking = await R($"{B}/{id}");
        Equal(net, (decimal)booking["totalPrice"]);
        var v = booking["vouchers"].AsArray();
        // The down payment falls on the booking date and the installments every 2 months after it:
        // January, March, May and July 15.
        Equal("01-15 03-15 05-15 07-15", string.Join(" ", v.Select(x => ((string)x["dueDate"])[5..10])));
        // Compares the pair (25% of net, second voucher) with (first voucher, third voucher): the
        // down payment is 25% of net and the two middle installments are equal. The last one is
        // left unchecked here, but the sum must still come to net exactly.
        Equal((Math.Round(net * 0.25m, 2), (decimal)v[1]["amount"]), ((decimal)v[0]["amount"], (decimal)v[2]["amount"]));
        Equal(net, v.Sum(x => (decimal)x["amount"]));
        Equal(file, (long)Single(await Arr($"{P}/for-merge?customerId={cust}"))["id"]);
        False(await Ok(Book(file)));
        False(await Del($"{P}/{file}"));
        // The new plot size has no base price rule, so booking its file is refused.
        False(await Ok(Book(await File(U(), await Id(E + "plot-sizes", new { name = U(), area = 9 })))));

        True(await Put($"{B}/{id}", new { notes = "x" }));
        Equal(1, await Count($"{B}?keyword={booking["bookingNo"]}"));
        Equal('%', await Head($"{B}/{id}/download-form"));
        Equal('P', await Head($"{B}/{id}/download-form?format=Excel"));
        // An unknown booking id gives 404 rather than a failed envelope.
        Equal(404, (int)(await c.GetAsync($"{B}/999999/download-form")).StatusCode);
        Equal('P', await Head($"{B}/download-report?format=excel"));

        var first = v[0]["id"];
        // A payment on the down-payment voucher blocks deleting that voucher and the booking until
        // the payment itself is deleted.
        var pay = await Id("api/fms/payments", new { amount = 1, voucherId = first, clearingStatus = 1 });
        False(await Del($"{V}/{first}"));
        False(await Del($"{B}/{id}"));
        True(await Del("api/fms/payments/" + pay));
        True(await Del($"{B}/{id}"));
        Empty(await Arr($"{V}/booking/{id}"));
        var plot = await R($"{P}/{file}");
        // Deleting the booking removes its vouchers and puts the plot back to status 0 with no
        // customer.
        Equal((0, null), ((int)plot["status"], (long?)plot["customerId"]));
    }

    [Fact]
    public async Task Vouchers()
    {
        await Start();
        var id = (long)(await Book(await File(U())))["result"]["id"];
        // Three of the four vouchers are installments, and two due dates, March 15 and May 15,
        // fall between February 1 and June 1.
        Equal(3, await Count($"{V}?bookingId={id}&voucherType=Installment"));
        Equal(2, await Count($"{V}?bookingId={id}&dueDateFrom=2025-02-01&dueDateTo=2025-06-01"));
        // Index 3 is the July voucher, the last in the booking's list.
        var last = $"{V}/{(await Arr($"{V}/booking/{id}"))[3]["id"]}";
        True(await Put(last, new { amount = 5, dueDate = "2026-01-01", status = 2 }));
        Equal(5m, (decimal)(await R(last))["amount"]);
        True(await Del(last));
    }

    [Fact]
    public async Task Allocations()
    {
        await Start();
        var user = (long)(await R("api/iam/users/me"))["id"];
        var file = await File(who);
        var body = new { plotFileId = file, userId = user };
        var made = await Id(A, body);
        // A second allocation of the same file to the same user is refused while the first is
        // active. Once the first is made inactive, the same post succeeds and both allocations are
        // listed for the file.
        False(await Ok(Post(A, body)));
        Equal(1, await Count($"{A}/my-allocations?plotFileId={file}"));
        Equal(1, await Count($"{A}?plotFileId={file}&userId={user}"));
        True(await Put($"{A}/{made}", new { plotFileId = file, userId = user, isActive = false }));
        True(await Ok(Post(A, body)));
        Equal(2, (await Arr($"{A}/by-plot-file/{file}")).Count);
        True(await Del($"{A}/{made}"));
    }

    [Fact]
    public async Task Lookups()
    {
        await Start();
        await File(who);
        await Id(E + "block-streets", new { blockId = block, name = who });
        // Enum lookups only need to be non-empty. Each search lookup must match exactly this
        // test's one record, and the customer entry shows first and last name together with its
        // id.
        foreach (var route in "feature-types voucher-types voucher-statuses plot-file-statuses plot-use-types".Split())
            NotEmpty(await Arr(L + route));
        foreach (var route in "plot-files blocks block-streets payment-plans".Split())
            Single(await Arr($"{L}{route}?search={who}"));
        var cu = Single(await Arr(L + "customers?search=" + who));
        Equal((who + " Ahmed", cust), ((string)cu["displayName"], (long)cu["id"]));
    }
}
