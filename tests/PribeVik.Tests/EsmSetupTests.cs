using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using ClosedXML.Excel;

namespace PribeVik.Tests;

[Collection("api")]
public class EsmSetupTests(ApiFactory factory) : IAsyncLifetime
{
    private HttpClient _c;
    private readonly string _u = Guid.NewGuid().ToString("N")[..8];

    public async Task InitializeAsync() => _c = await factory.SignInAsync();
    public Task DisposeAsync() => Task.CompletedTask;

    private Task<JsonNode> Get(string route) => _c.GetAsync($"api/esm/{route}").Json();
    private Task<JsonNode> Send(string route, object body) => _c.PostAsJsonAsync($"api/esm/{route}", body).Json();
    private async Task<long> Post(string route, object body) => (long)(await Send(route, body))["result"]["id"];

    private async Task<JsonNode> SendDealer(HttpMethod method, string route, string name, byte[] logo = null)
    {
        var form = new MultipartFormDataContent { { new StringContent(name), "Name" }, { new StringContent("12.5"), "CommissionPercentage" } };
        if (logo != null) form.Add(new ByteArrayContent(logo), "Logo", "logo.png");
        var res = await _c.SendAsync(new HttpRequestMessage(method, $"api/esm/{route}") { Content = form }).Json();
        Assert.True((bool)res["isSuccess"]);
        return res;
    }

    // Create, list with a filter that picks only this row, update one field, read it back, delete.
    private async Task Crud(string route, object body, string filter, string key, JsonNode value)
    {
        var id = await Post(route, body);
        var items = (await Get($"{route}?{filter}"))["result"]["items"].AsArray();
        Assert.Equal(id, (long)Assert.Single(items)["id"]);
        var update = JsonSerializer.SerializeToNode(body, JsonSerializerOptions.Web);
        update[key] = value;
        Assert.True((bool)(await _c.PutAsJsonAsync($"api/esm/{route}/{id}", update).Json())["isSuccess"]);
        Assert.Equal(value.ToJsonString(), (await Get($"{route}/{id}"))["result"][key].ToJsonString());
        Assert.True((bool)(await _c.DeleteAsync($"api/esm/{route}/{id}").Json())["isSuccess"]);
        Assert.Equal("false", (await Get($"{route}/{id}"))["isSuccess"].ToJsonString());
    }

    [Fact]
    public async Task EveryResourceCreatesListsUpdatesAndDeletes()
    {
        await Crud("land", new { name = _u, location = "Lahore", totalArea = 100, areaUnit = "Kanal" }, $"keyword={_u}", "location", "Karachi");
        var land = await Post("land", new { name = "L" + _u });
        await Crud("blocks", new { landId = land, name = "A", code = _u }, $"landId={land}", "name", "B");
        var block = await Post("blocks", new { name = "B", code = "B" + _u });
        await Crud("block-streets", new { blockId = block, name = "S1", code = "1" }, $"blockId={block}", "name", "S2");
        await Crud("maps", new { name = _u, blockId = block }, $"keyword={_u}", "description", "D");
        var map = await Post("maps", new { name = "M" + _u });
        await Crud("map-versions", new { mapId = map, fileUrl = "/m.pdf" }, $"mapId={map}", "notes", "N");
        await Crud("plot-sizes", new { name = _u, area = 5, areaUnit = "Marla", isActive = true }, $"keyword={_u}", "areaUnit", "Kanal");
        var size = await Post("plot-sizes", new { name = "P" + _u, area = 5 });
        await Crud("premium-rules", new { name = _u, featureType = 1, premiumPercentage = 10 }, $"keyword={_u}", "featureType", 2);
        await Crud("base-price-rules", new { plotSizeId = size, plotUseType = 1, basePrice = 100, effectiveFrom = DateTime.Today }, $"keyword=P{_u}", "plotUseType", 0);
        await Crud("payment-plan-configs", new { name = _u, downPaymentPercentage = 20, numberOfInstallments = 12, installmentIntervalMonths = 1 }, $"keyword={_u}", "numberOfInstallments", 24);
    }

    [Fact]
    public async Task BlockCodeIsUnique()
    {
        await Post("blocks", new { name = "A", code = _u });
        Assert.Equal("Code already exists", (string)(await Send("blocks", new { name = "B", code = _u }))["message"]);
        var other = await Post("blocks", new { name = "B", code = "X" + _u });
        var put = await _c.PutAsJsonAsync($"api/esm/blocks/{other}", new { name = "B", code = _u }).Json();
        Assert.Equal("Code already exists", (string)put["message"]);
    }

    [Fact]
    public async Task NewMapVersionGetsNextNumberAndBecomesCurrent()
    {
        var map = await Post("maps", new { name = _u });
        for (var n = 1; n <= 2; n++)
            Assert.Equal(n, (int)(await Send("map-versions", new { mapId = map, fileUrl = $"/{n}.pdf" }))["result"]["versionNo"]);
        var versions = (await Get($"maps/{map}"))["result"]["versions"].AsArray().OrderBy(v => (int)v["versionNo"]);
        Assert.Equal(new[] { "false", "true" }, versions.Select(v => v["isCurrent"].ToJsonString()));
        Assert.Equal(1, (int)(await Send("map-versions", new { mapId = await Post("maps", new { name = "N" }) }))["result"]["versionNo"]);
    }

    [Fact]
    public async Task PaymentPlanRefusesValuesOutOfRange()
    {
        foreach (var (down, count, interval) in new[] { (101m, 1, 1), (-1m, 1, 1), (10m, -1, 1), (10m, 1, 0) })
            Assert.False((bool)(await Send("payment-plan-configs", new { name = _u, downPaymentPercentage = down, numberOfInstallments = count, installmentIntervalMonths = interval }))["isSuccess"]);
    }

    [Fact]
    public async Task DealerComesFromAFormWithALogo()
    {
        var id = (long)(await SendDealer(HttpMethod.Post, "dealers", _u, [1, 2, 3]))["result"]["id"];
        var dealer = (await Get($"dealers/{id}"))["result"];
        var logo = (string)dealer["logoUrl"];
        Assert.Equal(new byte[] { 1, 2, 3 }, await _c.GetByteArrayAsync(logo));
        Assert.Equal(12.5m, (decimal)dealer["commissionPercentage"]);
        await SendDealer(HttpMethod.Put, $"dealers/{id}", "Z" + _u);
        dealer = (await Get($"dealers/{id}"))["result"];
        Assert.Equal(("Z" + _u, logo), ((string)dealer["name"], (string)dealer["logoUrl"]));
        Assert.Single((await Get($"dealers?keyword=Z{_u}"))["result"]["items"].AsArray());
        Assert.True((bool)(await _c.DeleteAsync($"api/esm/dealers/{id}").Json())["isSuccess"]);
    }

    [Fact]
    public async Task ReportsHoldTheListedRows()
    {
        var land = await Post("land", new { name = _u });
        var block = await Post("blocks", new { landId = land, name = _u, code = _u });
        await Post("blocks", new { landId = land, name = "2", code = "2" + _u });
        await Post("block-streets", new { blockId = block, name = "S" });
        await Post("maps", new { name = _u });
        var size = await Post("plot-sizes", new { name = _u });
        await Post("premium-rules", new { name = _u });
        await Post("base-price-rules", new { plotSizeId = size });
        await SendDealer(HttpMethod.Post, "dealers", _u);
        var reports = new[] { $"blocks?landId={land}", $"block-streets?blockId={block}", "maps?", "plot-sizes?", "premium-rules?", "base-price-rules?", "dealers?" };
        foreach (var report in reports.Select(r => r.EndsWith('?') ? r + "keyword=" + _u : r))
        {
            var ids = (await Get(report + "&pageSize=100"))["result"]["items"].AsArray().Select(i => i["id"].ToString()).ToList();
            Assert.NotEmpty(ids);
            var path = report.Replace("?", "/download-report?");
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString((await _c.GetByteArrayAsync($"api/esm/{path}"))[..4]));
            using var book = new XLWorkbook(new MemoryStream(await _c.GetByteArrayAsync($"api/esm/{path}&format=Excel")));
            Assert.Equal(ids, book.Worksheet(1).Column(1).CellsUsed().Skip(1).Select(c => c.GetString()));
        }
        Assert.Equal(2, (await Get($"blocks?landId={land}"))["result"]["items"].AsArray().Count);
    }
}
