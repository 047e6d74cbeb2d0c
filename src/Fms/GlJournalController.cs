/*
 * Routes general ledger journal requests under api/fms/gl-journals to the injected journal
 * service. POST creates, GET with an id reads one, GET without an id reads a list shaped by query
 * parameters, PUT updates and DELETE removes. Each action awaits a single service call and returns
 * its Response unchanged with status 200.
 */
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.GlJournals.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Fms;

[Route("api/fms/gl-journals")]
[ApiController]
[Authorize]
public class GlJournalController : BaseController<GlJournalController>
{
    private readonly IGlJournalService _service;

    public GlJournalController(IGlJournalService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<ActionResult<Response<CreateGlJournalResDto>>> Create([FromBody] CreateGlJournalReqDto request)
    {
        var result = await _service.CreateAsync(request);
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetGlJournalResDto>>> GetById(long id)
    {
        var result = await _service.GetByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetGlJournalListResDto>>>> GetList([FromQuery] GetGlJournalListReqDto request)
    {
        var result = await _service.GetListAsync(request);
        return Ok(result);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> Update(long id, [FromBody] UpdateGlJournalReqDto request)
    {
        var result = await _service.UpdateAsync(id, request);
        return Ok(result);
    }

    /// <summary>
    /// Delete and Update report their outcome as Response&lt;bool&gt;. Because Ok is always used, a
    /// false result still travels with HTTP 200.
    /// </summary>
    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> Delete(long id)
    {
        var result = await _service.DeleteAsync(id);
        return Ok(result);
    }
}
