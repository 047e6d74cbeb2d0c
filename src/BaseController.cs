/*
 * Abstract base for API controllers that fetches a logger typed to the derived controller from
 * request services on first use.
 */
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public abstract class BaseController<T> : ControllerBase
        where T : BaseController<T>
    {
        private ILogger<T> _logger;
        protected ILogger<T> Logger => _logger ??= HttpContext.RequestServices.GetService<ILogger<T>>();

        protected BaseController()
        {
        }
    }
}
