namespace Smart.Infrastructure
{
    /// <summary>
    /// The databases besides the client's own that some queries address by name; Configurations.BD
    /// holds one connection setting for each, in this order.
    /// </summary>
    public enum BaseDeDados
    {
        Contingencia,
        SysOps
    }
}
