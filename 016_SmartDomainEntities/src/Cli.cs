namespace Smart.Domain.Entities;

public class Cli
{
}
