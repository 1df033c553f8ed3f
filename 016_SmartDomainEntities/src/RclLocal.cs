namespace Smart.Domain.Entities;

public class RclLocal
{
}
