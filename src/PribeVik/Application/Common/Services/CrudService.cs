/*
 * Gives each entity service one shared set of database operations over a single BaseEntity type,
 * each returning a Response whose message is built from the entity name. Writes run the optional
 * validate hook first and then SaveAsync, which checks the foreign keys of added or modified rows
 * before saving. A delete is refused while other loaded rows still point at the entity, unless
 * their key cascades on the client. Reads project straight to DTOs with Mapster, and lists and
 * reports order by Id descending.
 */
using Mapster;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Common;
using PribeVik.Infrastructure.Persistence;
using PribeVik.Infrastructure.Reports;

namespace PribeVik.Application.Common.Services;

/// <summary>
/// Create, get, list, update, soft delete and report for one entity. A rule passed as
/// <c>validate</c> returns the failure message, or null when the entity may be saved.
/// </summary>
public abstract class CrudService<TEntity>(ApplicationDbContext db, string entityName) where TEntity : BaseEntity
{
    /// <summary>
    /// Derived services share this context, so tracked changes that a validate hook makes to other
    /// rows are written by the same save.
    /// </summary>
    protected readonly ApplicationDbContext Db = db;
    protected DbSet<TEntity> Set => Db.Set<TEntity>();
    protected string NotFound => $"{entityName} not found";

    /// <summary>
    /// Validation runs before the entity is added, so a rejected entity is never tracked. The
    /// result is mapped after the save, so values set while saving, such as a generated Id, can
    /// appear in TRes.
    /// </summary>
    protected async Task<Response<TRes>> CreateAsync<TRes>(TEntity entity, Func<TEntity, Task<string>> validate = null)
    {
        var error = validate == null ? null : await validate(entity);
        if (error != null) return Response<TRes>.Failure(error);
        Set.Add(entity);
        error = await SaveAsync();
        if (error != null) return Response<TRes>.Failure(error);
        return Response<TRes>.Success(entity.Adapt<TRes>(), $"{entityName} created successfully");
    }

    /// <summary>
    /// Maps the request to a new TEntity with Mapster and runs the same steps; an argument typed as
    /// TEntity binds to the overload above instead.
    /// </summary>
    protected Task<Response<TRes>> CreateAsync<TRes>(object request, Func<TEntity, Task<string>> validate = null) =>
        CreateAsync<TRes>(request.Adapt<TEntity>(), validate);

    /// <summary>
    /// Saves the changes; a reference to a row that does not exist or is deleted gives a failure message.
    /// </summary>
    protected async Task<string> SaveAsync()
    {
        try
        {
            // The entries are copied to a list first because FindAsync can start tracking the
            // principals it loads, which would change the tracker during enumeration. Only the
            // first property of each key is read, and a null value skips the check; a key value of
            // 7 fails here when no principal with key 7 is found or it has IsDeleted set.
            foreach (var entry in Db.ChangeTracker.Entries<TEntity>().Where(e => e.State is EntityState.Added or EntityState.Modified).ToList())
                foreach (var fk in entry.Metadata.GetForeignKeys())
                    if (entry.Property(fk.Properties[0].Name).CurrentValue is { } key && await Db.FindAsync(fk.PrincipalEntityType.ClrType, key) is not BaseEntity { IsDeleted: false })
                        return $"{entityName} refers to a record that does not exist";
            // Only reached when every checked key found a live principal.
            await Db.SaveChangesAsync();
            return null;
        }
        catch (DbUpdateException e) when (e.InnerException is SqliteException { SqliteErrorCode: SQLitePCL.raw.SQLITE_CONSTRAINT })
        {
            // Any SQLite constraint error raised by the save gets this message; other exceptions
            // propagate to the caller.
            return $"{entityName} refers to a record that does not exist";
        }
    }

    /// <summary>
    /// The next number of a numbered document, e.g. "BK-000001"; deleted rows keep their numbers.
    /// </summary>
    protected async Task<string> NextNumberAsync(string prefix) => $"{prefix}-{await Set.IgnoreQueryFilters().CountAsync() + 1:D6}";

    /// <summary>
    /// The projection runs in the query, so only the DTO's columns are read; no matching row gives
    /// the NotFound failure.
    /// </summary>
    protected async Task<Response<TDto>> GetByIdAsync<TDto>(long id)
    {
        var dto = await Set.Where(e => e.Id == id).ProjectToType<TDto>().FirstOrDefaultAsync();
        return dto == null ? Response<TDto>.Failure(NotFound) : Response<TDto>.Success(dto, $"{entityName} retrieved successfully");
    }

    /// <summary>
    /// The caller's query carries the filters; this adds newest-first order by Id and the paging
    /// from request, and succeeds even when no row matches.
    /// </summary>
    protected async Task<Response<ResponseListDto<TDto>>> GetListAsync<TDto>(IQueryable<TEntity> query, PagedRequestDto request) =>
        Response<ResponseListDto<TDto>>.Success(
            await query.OrderByDescending(e => e.Id).ProjectToType<TDto>().ToPagedListAsync(request),
            $"{entityName} list retrieved successfully");

    /// <summary>
    /// Loads the tracked entity and copies the request onto it using the request's runtime type, so
    /// properties declared on a derived DTO are mapped too. Id is then reset so a mapped Id cannot
    /// move the update to another row. The save runs only when validation returned null.
    /// </summary>
    protected async Task<Response<bool>> UpdateAsync(long id, object request, Func<TEntity, Task<string>> validate = null)
    {
        var entity = await Set.FirstOrDefaultAsync(e => e.Id == id);
        if (entity == null) return Response<bool>.Failure(NotFound);
        request.Adapt(entity, request.GetType(), typeof(TEntity));
        entity.Id = id;
        var error = validate == null ? null : await validate(entity);
        error ??= await SaveAsync();
        if (error != null) return Response<bool>.Failure(error);
        return Response<bool>.Success(true, $"{entityName} updated successfully");
    }

    /// <summary>
    /// The validate hook runs before the usage check, so a hook failure is reported even for an
    /// entity that is in use.
    /// </summary>
    protected async Task<Response<bool>> DeleteAsync(long id, Func<TEntity, Task<string>> validate = null)
    {
        var entity = await Set.FirstOrDefaultAsync(e => e.Id == id);
        if (entity == null) return Response<bool>.Failure(NotFound);
        var error = validate == null ? null : await validate(entity);
        if (error != null) return Response<bool>.Failure(error);
        foreach (var fk in Db.Model.FindEntityType(typeof(TEntity)).GetReferencingForeignKeys())
        {
            // Builds Db.Set for each dependent type through reflection and casts it to
            // IQueryable<BaseEntity>, so every dependent must derive from BaseEntity. Matching
            // rows are loaded and tracked; any not already marked Deleted blocks the delete unless
            // the key is ClientCascade. Example: one live row pointing at this id through a
            // Restrict key gives "Customer is in use" when entityName is "Customer".
            var rows = (IQueryable<BaseEntity>)typeof(DbContext).GetMethod(nameof(DbContext.Set), Type.EmptyTypes).MakeGenericMethod(fk.DeclaringEntityType.ClrType).Invoke(Db, null);
            // Loaded rows of a ClientCascade key are deleted with the entity.
            if ((await rows.Where(e => EF.Property<long?>(e, fk.Properties[0].Name) == id).ToListAsync()).Any(e => Db.Entry(e).State != EntityState.Deleted)
                && fk.DeleteBehavior != DeleteBehavior.ClientCascade)
                return Response<bool>.Failure($"{entityName} is in use");
        }
        // Reached only after every referencing key passed; save errors here are not turned into
        // messages as SaveAsync does.
        Set.Remove(entity);
        await Db.SaveChangesAsync();
        return Response<bool>.Success(true, $"{entityName} deleted successfully");
    }

    /// <summary>
    /// Every row of the list query, newest first, with the columns of <typeparamref name="TDto"/>.
    /// </summary>
    protected async Task<Response<byte[]>> ReportAsync<TDto>(IQueryable<TEntity> query, string format)
    {
        // Loads every matching row without paging and hands them to ReportGenerator with the title
        // and the format string as given.
        var rows = await query.OrderByDescending(e => e.Id).ProjectToType<TDto>().ToListAsync();
        return Response<byte[]>.Success(ReportGenerator.Generate($"{entityName} Report", rows, format), "Report generated successfully");
    }
}
