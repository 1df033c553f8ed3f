/*
 * Converts patients between the Pac entity and DTOPacienteFiltro and carries only the identifying
 * fields: names, PacReg, PacPront, the document numbers, sex and phone. The search flags are not
 * read from the entity and are set to fixed values.
 */
using Smart.Application.DTO.Paciente;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Paciente;

    public static class PacDTOPacienteFiltro
    {
        public static DTOPacienteFiltro? ToDto(Pac entity)
        {
            if (entity == null) return null;

            // buscaResumida and possuiImagem start false, Idade starts at 0 and buscaGeral starts
            // at "N".
            return new DTOPacienteFiltro
            {
                PacNome = entity.PacNome,
                PacNomeSocial = entity.PacNomeSocial,
                PacReg = entity.PacReg,
                PacPront = entity.PacPront,
                PacNumcpf = entity.PacNumcpf,
                PacNumrg = entity.PacNumrg,
                PacSexo = entity.PacSexo,
                PacFone = entity.PacFone,

                buscaResumida = false,
                possuiImagem = false,
                Idade = 0,
                buscaGeral = "N"
            };
        }

        public static Pac? ToEntity(DTOPacienteFiltro dto)
        {
            if (dto == null) return null;

            // A null PacReg becomes 0; no other Pac member is set here.
            return new Pac
            {
                PacNome = dto.PacNome,
                PacNomeSocial = dto.PacNomeSocial,
                PacReg = dto.PacReg ?? 0,
                PacPront = dto.PacPront,
                PacNumcpf = dto.PacNumcpf,
                PacNumrg = dto.PacNumrg,
                PacSexo = dto.PacSexo,
                PacFone = dto.PacFone
            };
        }

        public static List<DTOPacienteFiltro> ToDtoList(IEnumerable<Pac> entities)
        {
            if (entities == null) return [];
            // Null entities pass through as null entries.
            return entities.Select(ToDto).ToList()!;
        }

        public static List<Pac> ToEntityList(IEnumerable<DTOPacienteFiltro> dtos)
        {
            if (dtos == null) return [];
            // Each null DTO likewise becomes a null entry in the result.
            return dtos.Select(ToEntity).ToList()!;
        }
    }
