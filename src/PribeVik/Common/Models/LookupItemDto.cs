/*
 * Builds lookup items from an enum: Id is the numeric value and Name the member name, e.g.
 * LeadStatus.Lost gives 4 and "Lost".
 */
namespace PribeVik.Common.Models;

public class LookupItemDto
{
    public long Id { get; set; }
    public string Name { get; set; }

    public static List<T> FromEnum<TEnum, T>() where TEnum : struct, Enum where T : LookupItemDto, new() =>
        Enum.GetValues<TEnum>().Select(v => new T { Id = Convert.ToInt64(v), Name = v.ToString() }).ToList();
}
