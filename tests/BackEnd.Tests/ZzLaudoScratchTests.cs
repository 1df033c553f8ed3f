using Microsoft.Extensions.DependencyInjection;
using Smart.LaudoGen.Contracts;
namespace BackEnd.Tests;
[Collection("Programas")]
public class ZzLaudoScratchApi : IClassFixture<SmartApiFactory>
{
    private readonly SmartApiFactory _f; public ZzLaudoScratchApi(SmartApiFactory f) { _f = f; }
    [Fact] public void Resolve() { using var s = _f.Services.CreateScope(); var sp = s.ServiceProvider;
        sp.GetRequiredService<ILaudoProcessorService>(); sp.GetRequiredService<ILaudoImpressaoService>(); sp.GetRequiredService<ILaudoRtfPlaceholderService>(); sp.GetRequiredService<ILaudoPdfGenerator>();
        Assert.Equal(11, sp.GetServices<ILaudoGenerationStrategy>().Count()); sp.GetRequiredService<Smart.Application.Interfaces.ILaudoService>(); }
}
[Collection("Programas")]
public class ZzLaudoScratchLab : IClassFixture<LabApoioFactory>
{
    private readonly LabApoioFactory _f; public ZzLaudoScratchLab(LabApoioFactory f) { _f = f; }
    [Fact] public void Resolve() { using var s = _f.Services.CreateScope(); var sp = s.ServiceProvider;
        sp.GetRequiredService<ILaudoProcessorService>(); sp.GetRequiredService<ILaudoImpressaoService>(); sp.GetRequiredService<ILaudoRtfPlaceholderService>(); sp.GetRequiredService<ILaudoPdfGenerator>();
        Assert.Equal(11, sp.GetServices<ILaudoGenerationStrategy>().Count()); sp.GetRequiredService<Smart.Application.Interfaces.ILaudoService>(); }
}
