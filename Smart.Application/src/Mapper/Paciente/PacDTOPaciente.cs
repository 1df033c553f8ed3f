/*
 * Converts patients between the Pac entity and the full DTOPaciente. ToDto copies the stored
 * fields and sets the DTO members the entity does not supply, such as the address fields, PacImc,
 * Idade and possuiImagem, to fixed values. ToEntity copies the editable fields back. A missing
 * birth date travels as DateTime.MinValue in the DTO and returns to null, so a round trip keeps it
 * missing.
 */
using Smart.Application.DTO.Paciente;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Mapper.Paciente;

public static class PacDTOPaciente
{
    public static DTOPaciente? ToDto(Pac entity)
    {
        if (entity == null) return null;

        // A null PacPront becomes 0. PacCnvCod, PacCnvNome and PacCnv all receive the same entity
        // PacCnv value.
        return new DTOPaciente
        {
            PacReg = entity.PacReg,
            PacPront = entity.PacPront ?? 0,
            PacNome = entity.PacNome,
            PacNomeSocial = entity.PacNomeSocial,
            PacSexo = entity.PacSexo,

            PacNasc = entity.PacNasc ?? DateTime.MinValue,

            PacFone = entity.PacFone,

            PacCnvCod = entity.PacCnv,
            PacCnvNome = entity.PacCnv,

            PacCnv = entity.PacCnv,

            PacPeso = entity.PacPeso,
            PacAlt = entity.PacAlt,

            PacEnd = null,
            PacComp = null,
            PacCep = null,
            PacCid = null,
            PacUf = null,

            PacEstCivil = entity.PacEstCivil,

            PacNomeMae = entity.PacNomeMae,
            PacNumrg = entity.PacNumrg,
            PacNumcpf = entity.PacNumcpf,

            PacFone2 = entity.PacFone2,
            PacRamal = entity.PacRamal,
            PacEmail = entity.PacEmail,

            PacCelular = entity.PacCelular,

            PacObs = entity.PacObs,
            PacObs2 = entity.PacObs2,

            PacAlerta = entity.PacAlerta,
            possuiImagem = false,
            PacProfissao = null,
            PacImc = null,
            PacSupCorporea = null,

            PacAborh = entity.PacAborh,

            Idade = 0,

            PacCat = entity.PacCateg,
            PacCls = null,

            PacNit = entity.PacNit
        };
    }

    public static Pac? ToEntity(DTOPaciente dto)
    {
        if (dto == null) return null;

        // A PacNasc equal to DateTime.MinValue is stored as null. PacCnvCod and PacCnv both take
        // dto.PacCnv, and DTO-only members such as the address fields are not written back.
        return new Pac
        {
            PacNome = dto.PacNome,
            PacNomeSocial = dto.PacNomeSocial,
            PacReg = dto.PacReg,
            PacPront = dto.PacPront,
            PacNumcpf = dto.PacNumcpf,
            PacNumrg = dto.PacNumrg,
            PacSexo = dto.PacSexo,
            PacFone = dto.PacFone,
            PacNasc = dto.PacNasc == DateTime.MinValue ? (DateTime?)null : dto.PacNasc,

            PacCnvCod = dto.PacCnv,
            PacCnv = dto.PacCnv,

            PacPeso = dto.PacPeso,
            PacAlt = dto.PacAlt,
            PacEstCivil = dto.PacEstCivil,
            PacNomeMae = dto.PacNomeMae,
            PacFone2 = dto.PacFone2,
            PacRamal = dto.PacRamal,
            PacEmail = dto.PacEmail,
            PacCelular = dto.PacCelular,
            PacObs = dto.PacObs,
            PacObs2 = dto.PacObs2,
            PacAlerta = dto.PacAlerta,
            PacAborh = dto.PacAborh,
            PacCateg = dto.PacCat,
            PacNit = dto.PacNit,
        };
    }

    public static List<DTOPaciente> ToDtoList(IEnumerable<Pac> entities)
    {
        if (entities == null) return [];

        // A null element yields a null entry; the ! only silences the nullable warning.
        return entities.Select(ToDto).ToList()!;
    }

    public static List<Pac> ToEntityList(IEnumerable<DTOPaciente> dtos)
    {
        if (dtos == null) return [];

        // The same rule applies here: each null DTO becomes a null entry.
        return dtos.Select(ToEntity).ToList()!;
    }
}
