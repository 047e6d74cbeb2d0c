/*
 * Saves twice, because the role and the admin user need the Id that the first save gives the
 * tenant. Both saves go through ApplicationDbContext's override, so they are stamped and audited.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Domain.Iam;
using PribeVik.Domain.Ten;

namespace PribeVik.Infrastructure.Persistence;

/// <summary>
/// Creates the database and, when it has no tenant, one tenant, the "Admin" role and the admin user
/// from the Seed settings.
/// </summary>
public static class DbSeeder
{
    public static async Task SeedAsync(IServiceProvider services)
    {
        var db = services.GetRequiredService<ApplicationDbContext>();
        var seed = services.GetRequiredService<IConfiguration>().GetSection("Seed");
        // EnsureCreatedAsync builds the schema straight from the model, without migrations, and
        // does nothing when the database already exists.
        await db.Database.EnsureCreatedAsync();
        // IgnoreQueryFilters also counts soft-deleted tenants, so seeding runs only on a database
        // that has never held a tenant.
        if (await db.Tenants.IgnoreQueryFilters().AnyAsync()) return;

        var tenant = new Tenant { Name = seed["TenantName"], Domain = seed["TenantDomain"], IsActive = true };
        db.Tenants.Add(tenant);
        await db.SaveChangesAsync();

        // TenantId is set explicitly, since without a request the current tenant is 0 and
        // SaveChangesAsync would otherwise leave 0 in place.
        var role = new Role { TenantId = tenant.Id, Name = "Admin", Description = "Administrator", IsActive = true };
        var admin = new User
        {
            TenantId = tenant.Id,
            FirstName = "Admin",
            LastName = "User",
            Email = seed["AdminEmail"],
            IsActive = true,
            EmailConfirmed = true
        };
        // ASP.NET Core Identity's PasswordHasher salts and hashes the configured password; the
        // plain text is not stored.
        admin.PasswordHash = new PasswordHasher<User>().HashPassword(admin, seed["AdminPassword"]);
        // Adding the UserRole also adds the new role and admin user it refers to, so one save
        // writes all three.
        db.UserRoles.Add(new UserRole { TenantId = tenant.Id, User = admin, Role = role });
        await db.SaveChangesAsync();
    }
}
