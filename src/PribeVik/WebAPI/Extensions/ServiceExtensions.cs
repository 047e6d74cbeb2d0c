/*
 * Registers Swagger generation that splits the API into one OpenAPI document per business module
 * plus a catch-all "v1" document. Each endpoint is placed by looking for a module segment such as
 * "/ten/" in its relative path. That test picks its tag in the UI and decides which module
 * documents list it. Guids are described as plain strings, a header operation filter is attached,
 * and a bearer scheme is required everywhere. The dictionary keys, the tag strings and the switch
 * arms repeat one module list and must be edited together.
 */
using PribeVik.WebAPI.Options;
using Microsoft.OpenApi.Models;

namespace PribeVik.WebAPI.Extensions
{
    public static class ServiceExtensions
    {
        public static void AddSwaggerExtension(this IServiceCollection services)
        {
            services.AddSwaggerGen(x =>
            {
                // Define API groups
                var apiGroups = new Dictionary<string, (string Title, string Description)>
                {
                    // The key is the document name: it appears in the generated JSON's URL and is
                    // matched as docName below. The title doubles as the tag string returned by
                    // TagActionsBy, so renaming one means renaming the other.
                    ["ten"] = ("TEN - Tenant Management", "APIs for managing tenants and multi-tenancy"),
                    ["iam"] = ("IAM - User Management", "APIs for user authentication, authorization, and identity management"),
                    ["msg"] = ("MSG - Message Center", "APIs for messaging and notifications"),
                    ["hr"] = ("HR - HR Management", "APIs for human resources management"),
                    ["att"] = ("ATT - Attendance Management", "APIs for employee attendance tracking"),
                    ["fin"] = ("FIN - Finance Management", "APIs for financial operations and accounting"),
                    ["proc"] = ("PROC - Procurement", "APIs for procurement and purchasing"),
                    ["inv"] = ("INV - Inventory Management", "APIs for inventory tracking and management"),
                    ["ord"] = ("ORD - Order & SupplyChain", "APIs for order management and supply chain"),
                    ["crm"] = ("CRM - Customer Relationship Management", "APIs for customer relationship management"),
                    ["quote"] = ("QUOTE - Quotation Management", "APIs for quotation creation and management"),
                    ["ctr"] = ("CTR - Contracts & Services", "APIs for contract and service management"),
                    ["fleet"] = ("FLEET - Fleet Management", "APIs for fleet and vehicle management"),
                    ["pay"] = ("PAY - Payroll & Loan Management", "APIs for payroll and loan management"),
                    ["appt"] = ("APPT - Appointment Scheduling", "APIs for appointment scheduling and management"),
                    ["esm"] = ("ESM - Estate Management", "APIs for estate and land management"),
                    ["fms"] = ("FMS - Financial Management System", "APIs for financial management and payments")
                };

                // Create Swagger documents for each module
                foreach (var group in apiGroups)
                {
                    // Every module document has Version "v1"; only the document name tells them
                    // apart.
                    x.SwaggerDoc(group.Key, new OpenApiInfo
                    {
                        Title = group.Value.Title,
                        Version = "v1",
                        Description = group.Value.Description
                    });
                }

                // Also create an "All" document for convenience
                x.SwaggerDoc("v1", new OpenApiInfo
                {
                    Title = "PribeVik Web API - All Modules",
                    Version = "v1"
                });

                // Guids appear as strings with no format hint instead of Swashbuckle's default
                // string/uuid schema.
                x.MapType<Guid>(() => new OpenApiSchema { Type = "string", Format = null });
                // HeaderOptions runs for each operation as each document is built.
                x.OperationFilter<HeaderOptions>();

                // Group endpoints by module
                x.TagActionsBy(api =>
                {
                    // Lower-casing makes the match case-insensitive; a null path becomes empty and
                    // falls through to General.
                    var path = api.RelativePath?.ToLower() ?? "";

                    // The first hit wins, so "api/ten/hr/x" is tagged TEN only. Slashes on both
                    // sides mean a segment at the very end, as in "api/hr", never matches.
                    // Example: "api/ten/modules/{id}" contains "/ten/" and gets the TEN tag.
                    if (path.Contains("/ten/")) return new[] { "TEN - Tenant Management" };
                    if (path.Contains("/iam/")) return new[] { "IAM - User Management" };
                    if (path.Contains("/msg/")) return new[] { "MSG - Message Center" };
                    if (path.Contains("/hr/")) return new[] { "HR - HR Management" };
                    if (path.Contains("/att/")) return new[] { "ATT - Attendance Management" };
                    if (path.Contains("/fin/")) return new[] { "FIN - Finance Management" };
                    if (path.Contains("/proc/")) return new[] { "PROC - Procurement" };
                    if (path.Contains("/inv/")) return new[] { "INV - Inventory Management" };
                    if (path.Contains("/ord/")) return new[] { "ORD - Order & SupplyChain" };
                    if (path.Contains("/crm/")) return new[] { "CRM - Customer Relationship Management" };
                    if (path.Contains("/quote/")) return new[] { "QUOTE - Quotation Management" };
                    if (path.Contains("/ctr/")) return new[] { "CTR - Contracts & Services" };
                    if (path.Contains("/fleet/")) return new[] { "FLEET - Fleet Management" };
                    if (path.Contains("/pay/")) return new[] { "PAY - Payroll & Loan Management" };
                    if (path.Contains("/appt/")) return new[] { "APPT - Appointment Scheduling" };
                    if (path.Contains("/esm/")) return new[] { "ESM - Estate Management" };
                    if (path.Contains("/fms/")) return new[] { "FMS - Financial Management System" };

                    // These endpoints show in "v1" but in no module document, since the switch
                    // below has no General arm.
                    return new[] { "General" };
                });

                // Filter endpoints by document
                x.DocInclusionPredicate((docName, apiDesc) =>
                {
                    // Each module document tests its own segment, so "api/ten/hr/x" is listed in
                    // both the ten and hr documents despite carrying one tag. Unknown document
                    // names hit the default arm and list nothing.
                    var path = apiDesc.RelativePath ?? string.Empty;

                    // The catch-all document skips the segment test and lists every endpoint.
                    if (docName == "v1") // Show all
                        return true;

                    // Filter by module
                    return docName switch
                    {
                        "ten" => path.ToLower().Contains("/ten/"),
                        "iam" => path.ToLower().Contains("/iam/"),
                        "msg" => path.ToLower().Contains("/msg/"),
                        "hr" => path.ToLower().Contains("/hr/"),
                        "att" => path.ToLower().Contains("/att/"),
                        "fin" => path.ToLower().Contains("/fin/"),
                        "proc" => path.ToLower().Contains("/proc/"),
                        "inv" => path.ToLower().Contains("/inv/"),
                        "ord" => path.ToLower().Contains("/ord/"),
                        "crm" => path.ToLower().Contains("/crm/"),
                        "quote" => path.ToLower().Contains("/quote/"),
                        "ctr" => path.ToLower().Contains("/ctr/"),
                        "fleet" => path.ToLower().Contains("/fleet/"),
                        "pay" => path.ToLower().Contains("/pay/"),
                        "appt" => path.ToLower().Contains("/appt/"),
                        "esm" => path.ToLower().Contains("/esm/"),
                        "fms" => path.ToLower().Contains("/fms/"),
                        _ => false
                    };
                });

                // Authorization
                x.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
                {
                    Description = @"JWT Authorization header using the Bearer scheme. \r\n\r\n
                      Enter 'Bearer' [space] and then your token in the text input below.
                      \r\n\r\nExample: 'Bearer 12345abcdef'",
                    Name = "Authorization",
                    In = ParameterLocation.Header,
                    Type = SecuritySchemeType.ApiKey,
                    Scheme = "Bearer"
                });

                // This applies the scheme to every operation in every document. Because the scheme
                // is ApiKey, Swagger UI sends the typed text unchanged in the Authorization
                // header, so users must type the "Bearer " prefix themselves.
                x.AddSecurityRequirement(new OpenApiSecurityRequirement
                {
                    {
                        new OpenApiSecurityScheme
                        {
                            // This Id must equal the name passed to AddSecurityDefinition, or the
                            // requirement points at no scheme.
                            Reference = new OpenApiReference
                            {
                                Type = ReferenceType.SecurityScheme,
                                Id = "Bearer"
                            },
                            Type = SecuritySchemeType.ApiKey,
                            Name = "Bearer",
                            In = ParameterLocation.Header,
                        },
                        new List<string>()
                    }
                });
            });
        }
    }
}
