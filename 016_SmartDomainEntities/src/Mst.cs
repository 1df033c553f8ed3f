namespace Smart.Domain.Entities;

public class Mst
{
}
