using System.Net.Http.Json;
using System.Text.Json.Nodes;

namespace PribeVik.Tests;

[Collection("api")]
public class CrmTests(ApiFactory factory)
{
    private static string Unique() => Guid.NewGuid().ToString("N")[..12];

    private static Task<JsonNode> CreateCustomer(HttpClient client, string cnic, string type = "Individual")
    {
        var form = new MultipartFormDataContent
        {
            { new StringContent("Ali"), "FirstName" }, { new StringContent("Khan"), "LastName" },
            { new StringContent(cnic), "CNIC" }, { new StringContent(type), "CustomerType" },
            { new ByteArrayContent([1, 2, 3]), "ProfileImage", "face.png" }
        };
        return client.PostAsync("api/crm/customers", form).Json();
    }

    private static async Task<long> Id(Task<JsonNode> call) => (long)(await call)["result"]["id"];

    [Fact]
    public async Task Customers_CreateFromForm_RefuseDuplicateCnic_Filter_Report()
    {
        var client = await factory.SignInAsync();
        var cnic = Unique();
        var id = await Id(CreateCustomer(client, cnic, "Company"));
        var customer = await client.GetAsync($"api/crm/customers/{id}").Json();
        Assert.StartsWith("/uploads/customers/", (string)customer["result"]["profileImageUrl"]);
        Assert.Equal("CNIC already exists", (string)(await CreateCustomer(client, cnic))["message"]);

        Assert.Equal(1, (int)(await client.GetAsync($"api/crm/customers?keyword={cnic}&customerType=Company").Json())["result"]["totalCount"]);
        Assert.Equal(0, (int)(await client.GetAsync($"api/crm/customers?keyword={cnic}&customerType=Individual").Json())["result"]["totalCount"]);

        var pdf = await client.GetByteArrayAsync($"api/crm/customers/download-report?keyword={cnic}&format=pdf");
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
        var xlsx = await client.GetByteArrayAsync("api/crm/customers/download-report?format=Excel");
        Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(xlsx, 0, 2));
    }

    [Fact]
    public async Task CustomerDetails_RequireCustomer_AndKeepOnePrimaryPerType()
    {
        var client = await factory.SignInAsync();
        var customerId = await Id(CreateCustomer(client, Unique()));
        Assert.Equal("Customer not found", (string)(await client.PostAsJsonAsync("api/crm/customer-addresses", new { customerId = 999999 }).Json())["message"]);
        Assert.Equal("Customer not found", (string)(await client.PostAsJsonAsync("api/crm/customer-relationships", new { customerId = 999999 }).Json())["message"]);

        foreach (var (route, first, second) in new[]
        {
            ("customer-addresses", (object)new { customerId, addressType = 0, city = "Lahore", isPrimary = true }, (object)new { customerId, addressType = 0, city = "Karachi", isPrimary = true }),
            ("customer-contacts", new { customerId, contactType = 0, value = "0300", isPrimary = true }, new { customerId, contactType = 0, value = "0301", isPrimary = true })
        })
        {
            var a = await Id(client.PostAsJsonAsync($"api/crm/{route}", first).Json());
            var b = await Id(client.PostAsJsonAsync($"api/crm/{route}", second).Json());
            Assert.False((bool)(await client.GetAsync($"api/crm/{route}/{a}").Json())["result"]["isPrimary"]);
            Assert.True((bool)(await client.GetAsync($"api/crm/{route}/{b}").Json())["result"]["isPrimary"]);
            Assert.True((bool)(await client.PutAsJsonAsync($"api/crm/{route}/{a}", first).Json())["isSuccess"]);
            Assert.False((bool)(await client.GetAsync($"api/crm/{route}/{b}").Json())["result"]["isPrimary"]);
            Assert.True((bool)(await client.DeleteAsync($"api/crm/{route}/{b}").Json())["isSuccess"]);
            Assert.Equal(1, (int)(await client.GetAsync($"api/crm/{route}?customerId={customerId}").Json())["result"]["totalCount"]);
        }

        await client.PostAsJsonAsync("api/crm/customer-relationships", new { customerId, relationshipType = 2, name = "Sara" });
        var relations = await client.GetAsync($"api/crm/customer-relationships?customerId={customerId}").Json();
        Assert.Equal("Sara", (string)relations["result"]["items"][0]["name"]);
    }

    [Fact]
    public async Task Leads_CreateWithAttachment_FilterStatus()
    {
        var client = await factory.SignInAsync();
        var name = Unique();
        var form = new MultipartFormDataContent
        {
            { new StringContent(name), "FirstName" }, { new StringContent("Qualified"), "Status" },
            { new ByteArrayContent([1]), "Attachment", "brief.pdf" }
        };
        var id = await Id(client.PostAsync("api/crm/leads", form).Json());
        Assert.StartsWith("/uploads/leads/", (string)(await client.GetAsync($"api/crm/leads/{id}").Json())["result"]["attachmentUrl"]);
        Assert.Equal(1, (int)(await client.GetAsync($"api/crm/leads?keyword={name}&status=Qualified").Json())["result"]["totalCount"]);
        Assert.Equal(0, (int)(await client.GetAsync($"api/crm/leads?keyword={name}&status=Lost").Json())["result"]["totalCount"]);
    }

    [Fact]
    public async Task Pipelines_StagesInOrder_Opportunities_MoveStage_DeleteRefused()
    {
        var client = await factory.SignInAsync();
        var name = Unique();
        var pipelineId = await Id(client.PostAsJsonAsync("api/crm/pipelines", new { name }).Json());
        Assert.False((bool)(await client.PostAsJsonAsync("api/crm/pipelines", new { name }).Json())["isSuccess"]);
        var won = await Id(client.PostAsJsonAsync("api/crm/pipeline-stages", new { pipelineId, name = "Won", displayOrder = 2 }).Json());
        var open = await Id(client.PostAsJsonAsync("api/crm/pipeline-stages", new { pipelineId, name = "Open", displayOrder = 1 }).Json());
        var stages = (await client.GetAsync($"api/crm/pipelines/{pipelineId}").Json())["result"]["stages"].AsArray();
        Assert.Equal(["Open", "Won"], stages.Select(s => (string)s["name"]));
        Assert.Equal(open, (long)(await client.GetAsync($"api/crm/pipeline-stages?pipelineId={pipelineId}").Json())["result"]["items"][0]["id"]);

        var otherPipeline = await Id(client.PostAsJsonAsync("api/crm/pipelines", new { name = Unique() }).Json());
        var otherStage = await Id(client.PostAsJsonAsync("api/crm/pipeline-stages", new { pipelineId = otherPipeline, name = "X" }).Json());
        Assert.False((bool)(await client.PostAsJsonAsync("api/crm/opportunities", new { title = "Deal", pipelineId, pipelineStageId = otherStage }).Json())["isSuccess"]);

        var opportunityId = await Id(client.PostAsJsonAsync("api/crm/opportunities", new { title = "Deal", pipelineId, amount = 10.5 }).Json());
        Assert.Equal(open, (long)(await client.GetAsync($"api/crm/opportunities/{opportunityId}").Json())["result"]["pipelineStageId"]);
        Assert.False((bool)(await client.PatchAsJsonAsync($"api/crm/opportunities/{opportunityId}/move-stage", new { pipelineStageId = otherStage }).Json())["isSuccess"]);
        Assert.True((bool)(await client.PatchAsJsonAsync($"api/crm/opportunities/{opportunityId}/move-stage", new { pipelineStageId = won }).Json())["isSuccess"]);
        Assert.Equal("Won", (string)(await client.GetAsync($"api/crm/opportunities/{opportunityId}").Json())["result"]["pipelineStageName"]);

        Assert.Equal("Pipeline has opportunities and cannot be deleted", (string)(await client.DeleteAsync($"api/crm/pipelines/{pipelineId}").Json())["message"]);
        Assert.True((bool)(await client.DeleteAsync($"api/crm/pipelines/{otherPipeline}").Json())["isSuccess"]);
    }

    [Fact]
    public async Task Lookups_ReturnEnumValues()
    {
        var client = await factory.SignInAsync();
        foreach (var (route, count) in new[] { ("contact-types", 4), ("address-types", 3), ("relationship-types", 9), ("customer-types", 2) })
            Assert.Equal(count, (await client.GetAsync($"api/crm/lookups/{route}").Json())["result"].AsArray().Count);
        Assert.Equal("Company", (string)(await client.GetAsync("api/crm/lookups/customer-types").Json())["result"][1]["name"]);
    }
}
