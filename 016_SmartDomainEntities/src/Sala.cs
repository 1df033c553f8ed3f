namespace Smart.Domain.Entities;

public class Sala
{
}
