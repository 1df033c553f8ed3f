/*
 * Defines Stu, which pairs a StrCod with a UsrLogin and has an optional StuDispensario.
 */
namespace Smart.Domain.Entities;

public class Stu
{
    public string StuStrCod { get; set; } = null!;

    public string StuUsrLogin { get; set; } = null!;

    public string? StuDispensario { get; set; }
}
