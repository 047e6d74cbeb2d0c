/*
 * Drives the estate-setup endpoints as a signed-in client. It checks each resource's create,
 * filtered list, PDF and Excel report, update and delete, plus block-code uniqueness, map version
 * numbering, payment-plan range checks and a multipart dealer upload with a logo. InitializeAsync
 * signs in before any helper runs. All helpers prefix routes with the esm base path and read the
 * response's result, items, id, isSuccess or message fields. The random suffix in _u keeps names,
 * codes and keywords from matching rows created by other tests or runs.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using ClosedXML.Excel;

namespace PribeVik.Tests;

[Collection("api")]
public class EsmSetupTests(ApiFactory factory) : IAsyncLifetime
{
    private HttpClient _c;
    /// <summary>
    /// Eight hex characters from a new GUID, used as a name, code or keyword so that a keyword
    /// filter matches only rows this instance created.
    /// </summary>
    private readonly string _u = Guid.NewGuid().ToString("N")[..8];

    public async Task InitializeAsync() => _c = await factory.SignInAsync();
    public Task DisposeAsync() => Task.CompletedTask;

    private Task<JsonNode> Get(string route) => _c.GetAsync($"api/esm/{route}").Json();
    private Task<JsonNode> Send(string route, object body) => _c.PostAsJsonAsync($"api/esm/{route}", body).Json();
    /// <summary>
    /// Reads result.id from the create response, so a refused create with no result fails the test
    /// here rather than later.
    /// </summary>
    private async Task<long> Post(string route, object body) => (long)(await Send(route, body))["result"]["id"];

    private async Task Listed(string query, long id, bool report = true)
    {
        // Requires the filtered list to hold exactly one item with the given id, so the filter
        // must exclude every other row.
        Assert.Equal(id, (long)Assert.Single((await Get(query))["result"]["items"].AsArray())["id"]);
        if (!report) return;
        // A report route is the list route with /download-report inserted before the query: for
        // example, blocks?landId=7 becomes blocks/download-report?landId=7. Every caller passes a
        // query containing '?'.
        var path = "api/esm/" + query.Replace("?", "/download-report?");
        // The default format is checked only by its first four bytes, the PDF header.
        Assert.Equal("%PDF"u8.ToArray(), (await _c.GetByteArrayAsync(path))[..4]);
        using var book = new XLWorkbook(new MemoryStream(await _c.GetByteArrayAsync(path + "&format=Excel")));
        // Skips the header cell of the first sheet's first column and expects one used cell
        // holding the id, so the Excel export must list the same single row.
        Assert.Equal($"{id}", Assert.Single(book.Worksheet(1).Column(1).CellsUsed().Skip(1)).GetString());
    }

    /// <summary>
    /// One full lifecycle for a resource: create, filtered list (with reports unless report is
    /// false), change of one field, read-back, delete and a failed read.
    /// </summary>
    private async Task Crud(string route, object body, string filter, string key, JsonNode value, bool report = true)
    {
        var id = await Post(route, body);
        await Listed($"{route}?{filter}", id, report);
        // The update body is the create body serialized with web (camelCase) naming with one key
        // overwritten, so every other field is sent unchanged.
        var update = JsonSerializer.SerializeToNode(body, JsonSerializerOptions.Web);
        update[key] = value;
        await _c.PutAsJsonAsync($"api/esm/{route}/{id}", update);
        // Comparing JSON text checks the type as well as the value, so 24 must come back as a
        // number rather than as the string "24".
        Assert.Equal(value.ToJsonString(), (await Get($"{route}/{id}"))["result"][key].ToJsonString());
        await _c.DeleteAsync($"api/esm/{route}/{id}");
        // After delete, reading by id is expected to report isSuccess false.
        Assert.False((bool)(await Get($"{route}/{id}"))["isSuccess"]);
    }

    [Fact]
    public async Task EveryResourceCreatesListsReportsUpdatesAndDeletes()
    {
        // Land, map versions and payment plans pass report false, so only their list filter is
        // checked, not the downloads.
        await Crud("land", new { name = _u, location = "Lahore" }, $"keyword={_u}", "location", "Karachi", false);
        // Parents created outside Crud stay alive, so later child resources can still refer to
        // them after each Crud copy is deleted.
        var land = await Post("land", new { name = "L" });
        await Crud("blocks", new { landId = land, name = "A", code = _u }, $"landId={land}", "name", "B");
        var block = await Post("blocks", new { name = "B", code = "B" + _u });
        await Crud("block-streets", new { blockId = block, name = "S1" }, $"blockId={block}", "name", "S2");
        await Crud("maps", new { name = _u, blockId = block }, $"keyword={_u}", "description", "D");
        var map = await Post("maps", new { name = "M" });
        await Crud("map-versions", new { mapId = map, fileUrl = "/m.pdf" }, $"mapId={map}", "notes", "N", false);
        await Crud("plot-sizes", new { name = _u, area = 5 }, $"keyword={_u}", "areaUnit", "Kanal");
        var size = await Post("plot-sizes", new { name = "P" + _u });
        await Crud("premium-rules", new { name = _u, featureType = 1 }, $"keyword={_u}", "featureType", 2);
        // The base price rule is found by its plot size's name, P plus the suffix, so the keyword
        // search must reach the linked size.
        await Crud("base-price-rules", new { plotSizeId = size, basePrice = 100 }, $"keyword=P{_u}", "plotUseType", 1);
        await Crud("payment-plan-configs", new { name = _u, installmentIntervalMonths = 1 }, $"keyword={_u}", "numberOfInstallments", 24, false);
    }

    [Fact]
    public async Task BlockCodeIsUnique()
    {
        // The same anonymous object serves for a second create and for updating another block to
        // the taken code.
        var block = new { code = _u };
        await Post("blocks", block);
        var id = await Post("blocks", new { code = "X" + _u });
        // Both the duplicate create and the update of the second block to an existing code must
        // return this exact message.
        foreach (var res in new[] { Send("blocks", block), _c.PutAsJsonAsync($"api/esm/blocks/{id}", block).Json() })
            Assert.Equal("Code already exists", (string)(await res)["message"]);
        await _c.DeleteAsync($"api/esm/blocks/{id}");
        // Adding a street to the deleted block must be refused.
        Assert.False((bool)(await Send("block-streets", new { blockId = id }))["isSuccess"]);
    }

    [Fact]
    public async Task NewMapVersionGetsNextNumberAndBecomesCurrent()
    {
        var map = await Post("maps", new { name = _u });
        // Two versions on the first map get 1 and 2, while a version on a new map starts again at
        // 1, so numbering is per map.
        foreach (var (m, n) in new[] { (map, 1), (map, 2), (await Post("maps", new { name = "N" }), 1) })
            Assert.Equal(n, (int)(await Send("map-versions", new { mapId = m }))["result"]["versionNo"]);
        var versions = (await Get($"maps/{map}"))["result"]["versions"].AsArray().OrderBy(v => (int)v["versionNo"]);
        // Ordered by number, only the newest version is current: the first map's two versions read
        // false, then true.
        Assert.Equal([false, true], versions.Select(v => (bool)v["isCurrent"]));
    }

    [Fact]
    public async Task PaymentPlanRefusesValuesOutOfRange()
    {
        // Each tuple breaks one rule while the others stay valid: a 101 percent down payment, a
        // negative installment count, and a zero-month interval.
        foreach (var (down, count, interval) in new[] { (101, 1, 1), (10, -1, 1), (10, 1, 0) })
            Assert.False((bool)(await Send("payment-plan-configs", new { name = _u, downPaymentPercentage = down, numberOfInstallments = count, installmentIntervalMonths = interval }))["isSuccess"]);
    }

    [Fact]
    public async Task DealerComesFromAFormWithALogo()
    {
        // Builds the multipart fields that the dealer endpoint binds by name. The update reuses it
        // without a Logo part.
        MultipartFormDataContent Form(string name) => new() { { new StringContent(name), "Name" }, { new StringContent("12.5"), "CommissionPercentage" } };
        var form = Form(_u);
        form.Add(new ByteArrayContent([1, 2, 3]), "Logo", "logo.png");
        var id = (long)(await _c.PostAsync("api/esm/dealers", form).Json())["result"]["id"];
        var logo = (string)(await Get($"dealers/{id}"))["result"]["logoUrl"];
        // The returned logoUrl must serve back exactly the three uploaded bytes.
        Assert.Equal([1, 2, 3], await _c.GetByteArrayAsync(logo));
        await _c.PutAsync($"api/esm/dealers/{id}", Form("Z" + _u));
        await Listed($"dealers?keyword=Z{_u}", id);
        // An update with no Logo part must keep the stored logo URL.
        Assert.Equal(logo, (string)(await Get($"dealers/{id}"))["result"]["logoUrl"]);
        Assert.True((bool)(await _c.DeleteAsync($"api/esm/dealers/{id}").Json())["isSuccess"]);
    }
}
