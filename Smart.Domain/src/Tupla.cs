namespace Smart.Domain.Entities;

/// <summary>
/// Linha de sete colunas lida por SQL, com as colunas nomeadas Item1..Item7.
/// </summary>
public class Tupla<T1, T2, T3, T4, T5, T6, T7>
{
    public T1 Item1 { get; set; }
    public T2 Item2 { get; set; }
    public T3 Item3 { get; set; }
    public T4 Item4 { get; set; }
    public T5 Item5 { get; set; }
    public T6 Item6 { get; set; }
    public T7 Item7 { get; set; }
}
