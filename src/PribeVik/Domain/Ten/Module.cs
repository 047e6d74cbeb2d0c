/*
 * Module shared by all tenants, with a code, a display order, an active flag and its Screens.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Ten;

public class Module : BaseEntity
{
    public string Name { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
    public int DisplayOrder { get; set; }
    public bool IsActive { get; set; }
    public ICollection<Screen> Screens { get; set; } = new List<Screen>();
}
