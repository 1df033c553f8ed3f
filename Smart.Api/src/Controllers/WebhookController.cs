/*
 * Receives webhook calls on a route without Authorize, reading the raw request body as text and
 * handing it unparsed to DaaiWebhookService.
 */
using Microsoft.AspNetCore.Mvc;
using Smart.Application.Services.Clinico;

namespace Smart.Api.Controllers
{
    [ApiController]
    [Route("[controller]")]
    public class WebhookController : ControllerBase
    {
        private readonly DaaiWebhookService _daaiWebhookService;

        public WebhookController(DaaiWebhookService daaiWebhookService)
        {
            _daaiWebhookService = daaiWebhookService;
        }

        [HttpPost]
        public async Task<IActionResult> ReceberWebhookDaai()
        {
            using var reader = new StreamReader(Request.Body);
            var body = await reader.ReadToEndAsync();
            await _daaiWebhookService.ProcessarWebhookAsync(body);
            // 200 is sent only after processing finishes; an exception from the service ends the
            // request without it.
            return Ok();
        }
    }
}
