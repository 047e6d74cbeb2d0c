/*
 * EF Core context for all modules' entities, which adds three behaviours to plain persistence.
 * Every BaseEntity type gets a query filter that hides soft-deleted rows, and for TenantEntity
 * types also rows of other tenants; enums are stored as strings. SaveChangesAsync stamps creation
 * and update data, fills a missing TenantId, turns deletes into soft deletes, and after the main
 * save writes one AuditLog per changed entity in a second save. The current tenant and user come
 * from ICurrentUserService each time they are read.
 */
using System.Linq.Expressions;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Common;
using PribeVik.Domain.Crm;
using PribeVik.Domain.Esm;
using PribeVik.Domain.Fms;
using PribeVik.Domain.Iam;
using PribeVik.Domain.Ten;

namespace PribeVik.Infrastructure.Persistence;

public class ApplicationDbContext(DbContextOptions<ApplicationDbContext> options, ICurrentUserService currentUser) : DbContext(options)
{
    /// <summary>
    /// Read again for each query through the filters, so a context follows the user of its scope;
    /// it is 0 when there is no user service or no known tenant, and 0 turns tenant filtering off.
    /// </summary>
    public long CurrentTenantId => currentUser?.TenantId ?? 0;

    // IAM
    public DbSet<User> Users => Set<User>();
    public DbSet<Role> Roles => Set<Role>();
    public DbSet<UserRole> UserRoles => Set<UserRole>();
    public DbSet<UserTenantAccess> UserTenantAccesses => Set<UserTenantAccess>();
    public DbSet<UserExternalLogin> UserExternalLogins => Set<UserExternalLogin>();
    public DbSet<UserComment> UserComments => Set<UserComment>();
    public DbSet<RoleScreenPermission> RoleScreenPermissions => Set<RoleScreenPermission>();
    public DbSet<AuditLog> AuditLogs => Set<AuditLog>();

    // TEN
    public DbSet<Tenant> Tenants => Set<Tenant>();
    public DbSet<Module> Modules => Set<Module>();
    public DbSet<Screen> Screens => Set<Screen>();
    public DbSet<TenantModule> TenantModules => Set<TenantModule>();
    public DbSet<TenantScreen> TenantScreens => Set<TenantScreen>();
    public DbSet<Notification> Notifications => Set<Notification>();

    // CRM
    public DbSet<Customer> Customers => Set<Customer>();
    public DbSet<CustomerAddress> CustomerAddresses => Set<CustomerAddress>();
    public DbSet<CustomerContact> CustomerContacts => Set<CustomerContact>();
    public DbSet<CustomerRelationship> CustomerRelationships => Set<CustomerRelationship>();
    public DbSet<Lead> Leads => Set<Lead>();
    public DbSet<Pipeline> Pipelines => Set<Pipeline>();
    public DbSet<PipelineStage> PipelineStages => Set<PipelineStage>();
    public DbSet<Opportunity> Opportunities => Set<Opportunity>();

    // ESM
    public DbSet<Land> Lands => Set<Land>();
    public DbSet<Block> Blocks => Set<Block>();
    public DbSet<BlockStreet> BlockStreets => Set<BlockStreet>();
    public DbSet<Map> Maps => Set<Map>();
    public DbSet<MapVersion> MapVersions => Set<MapVersion>();
    public DbSet<PlotSize> PlotSizes => Set<PlotSize>();
    public DbSet<PremiumRule> PremiumRules => Set<PremiumRule>();
    public DbSet<BasePriceRule> BasePriceRules => Set<BasePriceRule>();
    public DbSet<PaymentPlanConfig> PaymentPlanConfigs => Set<PaymentPlanConfig>();
    public DbSet<Dealer> Dealers => Set<Dealer>();
    public DbSet<PlotFile> PlotFiles => Set<PlotFile>();
    public DbSet<Booking> Bookings => Set<Booking>();
    public DbSet<Voucher> Vouchers => Set<Voucher>();
    public DbSet<PlotFileUserAllocation> PlotFileUserAllocations => Set<PlotFileUserAllocation>();
    public DbSet<PlotFileBookingRequest> PlotFileBookingRequests => Set<PlotFileBookingRequest>();
    public DbSet<PlotFileDiscountRequest> PlotFileDiscountRequests => Set<PlotFileDiscountRequest>();
    public DbSet<PlotFileMergeRequest> PlotFileMergeRequests => Set<PlotFileMergeRequest>();
    public DbSet<PlotFileRefundRequest> PlotFileRefundRequests => Set<PlotFileRefundRequest>();
    public DbSet<PlotFileTransferRequest> PlotFileTransferRequests => Set<PlotFileTransferRequest>();

    // FMS
    public DbSet<BankAccount> BankAccounts => Set<BankAccount>();
    public DbSet<GlAccount> GlAccounts => Set<GlAccount>();
    public DbSet<GlPeriod> GlPeriods => Set<GlPeriod>();
    public DbSet<GlJournal> GlJournals => Set<GlJournal>();
    public DbSet<GlJournalLine> GlJournalLines => Set<GlJournalLine>();
    public DbSet<Payment> Payments => Set<Payment>();

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Maps FromCustomer and ToCustomer each to its own key, with no collection back on
        // Customer.
        modelBuilder.Entity<PlotFileTransferRequest>().HasOne(x => x.FromCustomer).WithMany().HasForeignKey(x => x.FromCustomerId);
        modelBuilder.Entity<PlotFileTransferRequest>().HasOne(x => x.ToCustomer).WithMany().HasForeignKey(x => x.ToCustomerId);
        // Rows that only qualify their parent go with it; any other live row that refers to a record keeps it from being deleted.
        foreach (var fk in new[] { typeof(UserComment), typeof(UserExternalLogin), typeof(UserTenantAccess), typeof(TenantModule), typeof(TenantScreen) }
            .SelectMany(t => modelBuilder.Model.FindEntityType(t).GetForeignKeys()))
            fk.DeleteBehavior = DeleteBehavior.ClientCascade;

        foreach (var entityType in modelBuilder.Model.GetEntityTypes().Where(t => typeof(BaseEntity).IsAssignableFrom(t.ClrType)))
        {
            var clrType = entityType.ClrType;
            // Builds the filter as an expression tree because the entity type is known only at run
            // time; for Booking it amounts to e => !e.IsDeleted && (ctx.CurrentTenantId == 0 ||
            // e.TenantId == ctx.CurrentTenantId).
            var entity = Expression.Parameter(clrType, "e");
            Expression filter = Expression.Not(Expression.Property(entity, nameof(BaseEntity.IsDeleted)));
            if (typeof(TenantEntity).IsAssignableFrom(clrType))
            {
                // The context itself is the constant, so EF reads CurrentTenantId on each query
                // instead of keeping the value seen when the model was built.
                var tenantId = Expression.Property(Expression.Constant(this), nameof(CurrentTenantId));
                filter = Expression.AndAlso(filter, Expression.OrElse(
                    Expression.Equal(tenantId, Expression.Constant(0L)),
                    Expression.Equal(Expression.Property(entity, nameof(TenantEntity.TenantId)), tenantId)));
            }
            modelBuilder.Entity(clrType).HasQueryFilter(Expression.Lambda(filter, entity));

            // Enum and nullable enum properties are stored by member name, so stored values
            // survive a reordering of members but not a renaming.
            foreach (var property in clrType.GetProperties().Where(p => (Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType).IsEnum))
                modelBuilder.Entity(clrType).Property(property.Name).HasConversion<string>();
        }
    }

    /// <summary>
    /// Works in two saves: the entity changes first, then their audit rows, so if the second save
    /// fails the first is already committed.
    /// </summary>
    public override async Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
    {
        var now = DateTime.UtcNow;
        // A missing user, or a user id of 0, is stored as null in the stamp and audit columns.
        long? userId = currentUser?.UserId is > 0 ? currentUser.UserId : null;
        var audited = new List<(EntityEntry<BaseEntity> Entry, string Action, Dictionary<string, object> Changes)>();

        // ToList takes a snapshot, because the loop changes entry states while it runs.
        foreach (var entry in ChangeTracker.Entries<BaseEntity>().ToList())
        {
            // Audit rows are not stamped or audited here; the second save writes them with their
            // own CreatedAt.
            if (entry.Entity is AuditLog) continue;
            switch (entry.State)
            {
                case EntityState.Added:
                    entry.Entity.CreatedAt = now;
                    entry.Entity.CreatedBy = userId;
                    // Fills TenantId only when it is left at 0, so a tenant set explicitly, as in
                    // DbSeeder, is kept.
                    if (entry.Entity is TenantEntity { TenantId: 0 } tenantEntity)
                        tenantEntity.TenantId = CurrentTenantId;
                    break;
                case EntityState.Modified:
                    entry.Entity.UpdatedAt = now;
                    entry.Entity.UpdatedBy = userId;
                    break;
                case EntityState.Deleted:
                    // The delete becomes an update with IsDeleted set, so the row stays in the
                    // table and the query filter hides it; tracked children cascaded on the client
                    // side arrive here as Deleted and are handled the same way.
                    entry.State = EntityState.Modified;
                    entry.Entity.IsDeleted = true;
                    entry.Entity.UpdatedAt = now;
                    entry.Entity.UpdatedBy = userId;
                    break;
                default:
                    // Unchanged and detached entries are neither stamped nor audited.
                    continue;
            }
            // State is read after the switch, so a soft delete, now Modified with IsDeleted true,
            // is reported as Deleted.
            var action = entry.State == EntityState.Added ? "Created" : entry.Entity.IsDeleted ? "Deleted" : "Updated";
            // Modified properties must be captured now, because the save resets IsModified;
            // creations pass null and are captured whole after the save.
            audited.Add((entry, action, action == "Created" ? null : Changes(entry, p => p.IsModified)));
        }

        // The first save writes the business rows and assigns the Id values that the audit rows
        // need.
        var result = await base.SaveChangesAsync(cancellationToken);
        // Returns early, so a save with nothing to audit makes no second round trip.
        if (audited.Count == 0) return result;

        foreach (var (entry, action, changes) in audited)
        {
            // TenantId comes from the entity where it has one (tenant entities and users), else
            // from the current tenant; a Tenant added by DbSeeder with no request is logged under
            // 0.
            AuditLogs.Add(new AuditLog
            {
                EntityName = entry.Metadata.ClrType.Name,
                EntityId = entry.Entity.Id,
                Action = action,
                Changes = JsonSerializer.Serialize(changes ?? Changes(entry, _ => true)),
                UserId = userId,
                TenantId = entry.Entity switch { TenantEntity te => te.TenantId, User u => u.TenantId, _ => CurrentTenantId },
                Timestamp = now,
                CreatedAt = now,
                CreatedBy = userId
            });
        }
        // Calls the base method, not this override, so the audit rows are not stamped or audited
        // again; that is why CreatedAt and CreatedBy are set by hand above.
        await base.SaveChangesAsync(cancellationToken);
        // The returned count covers only the first save and leaves out the audit rows.
        return result;
    }

    // Passwords and the e-mailed tokens stay out of the audit rows, which users can read.
    private static Dictionary<string, object> Changes(EntityEntry entry, Func<PropertyEntry, bool> include) =>
        entry.Properties.Where(p => p.Metadata.Name != nameof(BaseEntity.Id) && !p.Metadata.Name.Contains("Password") && !p.Metadata.Name.Contains("Token") && include(p))
            .ToDictionary(p => p.Metadata.Name, p => p.CurrentValue);
}
