namespace Smart.Domain.Entities;

/// <summary>
/// RclconCnvCod string paired with a nullable RclconExmCod integer, no logic.
/// </summary>
public class Rclcon
{
    public string RclconCnvCod { get; set; }
    public int? RclconExmCod { get; set; }
}
