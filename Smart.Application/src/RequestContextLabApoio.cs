/*
 * Exposes ClaimsSmartLabApoio for IRequestContextLabApoio as one settable property, null until
 * assigned.
 */
using Smart.Application.Interfaces;
using Smart.Domain.Entities;
using System.Security.Claims;

namespace Smart.Application
{
    public class RequestContextLabApoio : IRequestContextLabApoio
    {
        public ClaimsSmartLabApoio ClaimsSmartLabApoio { get; set; }
    }
}
