/*
 * Answers an anonymous GET with a fixed status, the application name, the hosting environment and
 * the current time, so callers can see that the API is up.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;

namespace SmartLabApoio.Api.Controllers
{

    [Route("api/[controller]")]
    [ApiController]
    public class HealthCheckController : ControllerBase
    {

        [AllowAnonymous]
        [HttpGet]
        [ProducesResponseType(200)]
        public IActionResult Get()
        {
            // Data is the server's local time, not UTC.
            return Ok(new
            {
                Status = "Ok",
                Aplicacao = "SmartLabApoio.Api",
                Ambiente = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT"),
                Data = DateTime.Now
            });
        }
    }
}
