/*
 * Drives the CRM endpoints end to end through a signed-in HttpClient: customers, their addresses,
 * contacts and relationships, leads, pipelines and lookups. The helpers wrap one call and pull a
 * single field out of the response envelope (result, isSuccess, message, totalCount), so each
 * assertion reads one value. Records get random names or CNICs because the database is shared with
 * the collection's other tests.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;

namespace PribeVik.Tests;

[Collection("api")]
public class CrmTests(ApiFactory factory)
{
    /// <summary>
    /// Set by each test; xUnit builds a new instance of the class per test, so the client is never
    /// shared between tests.
    /// </summary>
    HttpClient c;
    /// <summary>
    /// The first 12 hex digits of a new Guid, distinct on each call.
    /// </summary>
    static string Uid() => Guid.NewGuid().ToString("N")[..12];
    /// <summary>
    /// An HttpContent body such as a multipart form is sent as it is; anything else, null included,
    /// is serialized as JSON.
    /// </summary>
    Task<JsonNode> Call(string method, string route, object body = null) => c.SendAsync(new(new(method), "api/crm/" + route)
        { Content = body as HttpContent ?? JsonContent.Create(body) }).Json();
    async Task<JsonNode> Get(string route) => (await Call("GET", route))["result"];
    async Task<long> Create(string route, object body) => (long)(await Call("POST", route, body))["result"]["id"];
    async Task<bool> Ok(string method, string route, object body = null) => (bool)(await Call(method, route, body))["isSuccess"];
    async Task<int> Count(string query) => (int)(await Get(query))["totalCount"];

    /// <summary>
    /// CustomerType defaults to Individual, and the one-byte a.png gives the customer a profile
    /// image.
    /// </summary>
    static MultipartFormDataContent Form(string cnic, string type = "Individual") => new()
    {
        { new StringContent(cnic), "CNIC" }, { new StringContent(type), "CustomerType" },
        { new ByteArrayContent([1]), "ProfileImage", "a.png" }
    };

    [Fact]
    public async Task Customers_Crud_UniqueCnic_Filter_Report()
    {
        c = await factory.SignInAsync();
        var cnic = Uid();
        var id = await Create("customers", Form(cnic, "Company"));
        // The stored image is served from the uploads path that Program maps.
        Assert.StartsWith("/uploads/customers/", (string)(await Get($"customers/{id}"))["profileImageUrl"]);
        Assert.Equal("CNIC already exists", (string)(await Call("POST", "customers", Form(cnic)))["message"]);
        // The customer was created as Company, so filtering by Individual finds nothing until the
        // PUT below changes its type.
        Assert.Equal(0, await Count($"customers?keyword={cnic}&customerType=Individual"));
        Assert.True(await Ok("PUT", $"customers/{id}", Form(cnic)));
        Assert.Equal(1, await Count($"customers?keyword={cnic}&customerType=Individual"));

        // Excel is capitalized to show that the format match ignores case. An .xlsx file is a zip
        // archive, which begins with PK, and a PDF begins with %PDF.
        foreach (var (format, magic) in new[] { ("pdf", "%PDF"), ("Excel", "PK") })
            Assert.StartsWith(magic, await c.GetStringAsync($"api/crm/customers/download-report?keyword={cnic}&format={format}"));
        Assert.True(await Ok("DELETE", $"customers/{id}"));
    }

    [Fact]
    public async Task CustomerDetails_Crud_NeedCustomer_OnePrimary()
    {
        c = await factory.SignInAsync();
        var customerId = await Create("customers", Form(Uid()));
        var body = new { customerId, isPrimary = true };
        foreach (var route in new[] { "customer-addresses", "customer-contacts", "customer-relationships" })
        {
            // customerId 0 matches no customer, so each route refuses it before creating anything.
            Assert.Equal("Customer not found", (string)(await Call("POST", route, new { customerId = 0 }))["message"]);
            var id = await Create(route, body);
            Assert.Equal(id, (long)(await Get($"{route}/{id}"))["id"]);
            Assert.True(await Ok("PUT", $"{route}/{id}", body));
            // The count is filtered by this customer, so only the detail just created is found.
            Assert.Equal(1, await Count($"{route}?customerId={customerId}"));
            Assert.True(await Ok("DELETE", $"{route}/{id}"));
        }

        // Both addresses are marked primary for the same customer; adding the second clears the
        // first one's flag, so a single primary remains.
        var first = await Create("customer-addresses", body);
        await Create("customer-addresses", body);
        Assert.False((bool)(await Get($"customer-addresses/{first}"))["isPrimary"]);
    }

    [Fact]
    public async Task Leads_CreateWithAttachment_FilterStatus()
    {
        c = await factory.SignInAsync();
        var name = Uid();
        var id = await Create("leads", new MultipartFormDataContent
        {
            { new StringContent(name), "FirstName" }, { new StringContent("Qualified"), "Status" },
            { new ByteArrayContent([1]), "Attachment", "a.pdf" }
        });
        Assert.StartsWith("/uploads/leads/", (string)(await Get($"leads/{id}"))["attachmentUrl"]);
        // The status filter matches exactly: the Qualified lead is found under Qualified and not
        // under Lost.
        Assert.Equal(1, await Count($"leads?keyword={name}&status=Qualified"));
        Assert.Equal(0, await Count($"leads?keyword={name}&status=Lost"));
    }

    [Fact]
    public async Task Pipelines_Stages_Opportunities_MoveStage()
    {
        c = await factory.SignInAsync();
        var name = Uid();
        var pipelineId = await Create("pipelines", new { name });
        // Pipeline names are unique, so a second pipeline with the same name is refused.
        Assert.False(await Ok("POST", "pipelines", new { name }));
        // Stages are created in reverse display order so the checks below show that both the
        // pipeline's stages and the stage list come back sorted by displayOrder.
        var won = await Create("pipeline-stages", new { pipelineId, name = "Won", displayOrder = 2 });
        var open = await Create("pipeline-stages", new { pipelineId, name = "Open", displayOrder = 1 });
        Assert.Equal(["Open", "Won"], (await Get($"pipelines/{pipelineId}"))["stages"].AsArray().Select(s => (string)s["name"]));
        Assert.Equal(open, (long)(await Get($"pipeline-stages?pipelineId={pipelineId}"))["items"][0]["id"]);

        var other = await Create("pipelines", new { name = Uid() });
        var otherStage = await Create("pipeline-stages", new { pipelineId = other, name = "X" });
        // A stage can only be used with its own pipeline, both when an opportunity is created and
        // when it is moved.
        Assert.False(await Ok("POST", "opportunities", new { pipelineId, pipelineStageId = otherStage }));
        // The opportunity is created without a stage; the move below gives it one.
        var deal = await Create("opportunities", new { title = "Deal", pipelineId });
        Assert.False(await Ok("PATCH", $"opportunities/{deal}/move-stage", new { pipelineStageId = otherStage }));
        Assert.True(await Ok("PATCH", $"opportunities/{deal}/move-stage", new { pipelineStageId = won }));
        Assert.Equal("Won", (string)(await Get($"opportunities/{deal}"))["pipelineStageName"]);

        // The first pipeline has an opportunity. The second has only a stage, which is already
        // enough for its delete to be refused.
        Assert.Contains("has opportunities", (string)(await Call("DELETE", $"pipelines/{pipelineId}"))["message"]);
        Assert.Equal("Pipeline is in use", (string)(await Call("DELETE", $"pipelines/{other}"))["message"]);
    }

    [Fact]
    public async Task Lookups_ReturnEnumValues()
    {
        c = await factory.SignInAsync();
        // Entry counts per lookup route; customer types are listed with Company second.
        foreach (var (route, count) in new[] { ("contact-types", 4), ("address-types", 3), ("relationship-types", 9), ("customer-types", 2) })
            Assert.Equal(count, (await Get($"lookups/{route}")).AsArray().Count);
        Assert.Equal("Company", (string)(await Get("lookups/customer-types"))[1]["name"]);
    }
}
