/*
 * Cax holds one record with an int id, a required server name and otherwise optional strings. Its
 * Img and ImgRcl collections start as empty lists, so items can be added without a null check.
 * CaxMap carries the same columns as snake_case strings.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class Cax
{
    public int CaxId { get; set; }

    public string? CaxTitulo { get; set; }

    public string? CaxDelLogica { get; set; }

    public string? CaxDbms { get; set; }

    public string CaxServername { get; set; } = null!;

    public string? CaxBdName { get; set; }

    public string? CaxBdUsr { get; set; }

    public string? CaxBdPwd { get; set; }

    public string? CaxObs { get; set; }

    public string? CaxDbparm { get; set; }

    public int? CaxEmpCod { get; set; }

    public virtual ICollection<ImgRcl> ImgRcls { get; set; } = new List<ImgRcl>();

    public virtual ICollection<Img> Imgs { get; set; } = new List<Img>();
}

public partial class CaxMap
{
    /// <summary>
    /// Every member is a string, cax_id and cax_emp_cod included, so filling a Cax from a CaxMap
    /// requires parsing those two to int. There is no counterpart for CaxDelLogica.
    /// </summary>
    public string cax_id { get; set; }
    public string cax_dbms { get; set; }
    public string cax_servername { get; set; }
    public string cax_bd_name { get; set; }
    public string cax_bd_usr { get; set; }
    public string cax_bd_pwd { get; set; }
    public string cax_dbparm { get; set; }
    public string cax_emp_cod { get; set; }
    public string cax_titulo { get; set; }
    public string cax_obs { get; set; }

}
