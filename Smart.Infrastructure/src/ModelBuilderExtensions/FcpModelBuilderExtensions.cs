/*
 * Maps the Fcp entity onto the SQL Server table fcp for Entity Framework Core. It sets a
 * three-part primary key, gives every property an explicit column name, and sets SQL Server types,
 * lengths and fixed-length flags where convention would pick something else. Both ConfigureFcp
 * overloads end up in Configure, and the parameterless one passes "image" as tipoBinario.
 * Configure also registers the CTH_LOG_SEQ sequence on the same ModelBuilder, so the sequence is
 * added whichever entry point is used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class FcpModelBuilderExtensions
{
    /// <summary>
    /// Supplies "image" as tipoBinario and otherwise behaves exactly like the overload below.
    /// </summary>
    public static void ConfigureFcp(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureFcp(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // The unqualified call binds to this class's own Configure, not to the same-named
        // Configure of the sibling extension classes in this namespace.
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Fcp>(entity =>
        {
            // The member order of the anonymous type sets the key column order: fcp_pac_reg,
            // fcp_cap_num, fcp_num. Uniqueness holds only for the combination, so two rows may
            // share fcp_pac_reg and fcp_cap_num as long as fcp_num differs.
            entity.HasKey(e => new { e.FcpPacReg, e.FcpCapNum, e.FcpNum })
                .HasName("fcp_pk")
                .HasFillFactor(80);

            entity.ToTable("fcp");

            // This key column has no explicit column type, so its SQL type comes from the
            // property's CLR type by convention; the same holds for fcp_orp_num and
            // fcp_terap_psv_cod.
            entity.Property(e => e.FcpPacReg).HasColumnName("fcp_pac_reg");

            entity.Property(e => e.FcpCapNum).HasColumnName("fcp_cap_num");

            entity.Property(e => e.FcpNum).HasColumnName("fcp_num");

            // numeric(10, 0) holds whole numbers of at most ten digits. For example, 9999999999
            // fits, but 10000000000 fails on save with an arithmetic overflow.
            entity.Property(e => e.FcpApqCodAs)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("fcp_apq_cod_as");

            entity.Property(e => e.FcpApqCodEl)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("fcp_apq_cod_el");

            entity.Property(e => e.FcpApqCodEm)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("fcp_apq_cod_em");

            // Unlike the other fcp_apq_cod_* columns, this one is numeric(6, 0), so its largest
            // value is 999999.
            entity.Property(e => e.FcpApqCodFr)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("fcp_apq_cod_fr");

            entity.Property(e => e.FcpApqCodIg)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("fcp_apq_cod_ig");

            entity.Property(e => e.FcpApqCodSn)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("fcp_apq_cod_sn");

            entity.Property(e => e.FcpApqCodSp)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("fcp_apq_cod_sp");

            entity.Property(e => e.FcpApqCodSv)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("fcp_apq_cod_sv");

            entity.Property(e => e.FcpApqCodTv)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("fcp_apq_cod_tv");

            entity.Property(e => e.FcpContextoSocial)
                .HasColumnType("text")
                .HasColumnName("fcp_contexto_social");

            // HasMaxLength(30) with IsUnicode(false) yields varchar(30). A value longer than 30
            // characters is rejected by SQL Server on save, and characters outside the column's
            // code page are not kept as typed.
            entity.Property(e => e.FcpDesmameDias)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("fcp_desmame_dias");

            entity.Property(e => e.FcpDesmameEnfermagem)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("fcp_desmame_enfermagem");

            entity.Property(e => e.FcpDesmameFisioterapia)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("fcp_desmame_fisioterapia");

            entity.Property(e => e.FcpDesmameInicio)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("fcp_desmame_inicio");

            entity.Property(e => e.FcpDesmameMedico)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("fcp_desmame_medico");

            entity.Property(e => e.FcpDesmameNutricao)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("fcp_desmame_nutricao");

            entity.Property(e => e.FcpDesmameRegimo)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("fcp_desmame_regimo");

            entity.Property(e => e.FcpDesmameTermino)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("fcp_desmame_termino");

            // SQL Server datetime covers years 1753 to 9999 and rounds times to steps of .000,
            // .003 or .007 seconds. A DateTime earlier than 1753, such as DateTime.MinValue, fails
            // on save.
            entity.Property(e => e.FcpDthr)
                .HasColumnType("datetime")
                .HasColumnName("fcp_dthr");

            entity.Property(e => e.FcpHistorico)
                .HasColumnType("text")
                .HasColumnName("fcp_historico");

            // numeric(4, 0) caps this value at 9999, and fcp_nct_valor below has the same limit.
            entity.Property(e => e.FcpNcaValor)
                .HasColumnType("numeric(4, 0)")
                .HasColumnName("fcp_nca_valor");

            entity.Property(e => e.FcpNctValor)
                .HasColumnType("numeric(4, 0)")
                .HasColumnName("fcp_nct_valor");

            entity.Property(e => e.FcpOrpNum).HasColumnName("fcp_orp_num");

            entity.Property(e => e.FcpPrescricao)
                .HasColumnType("text")
                .HasColumnName("fcp_prescricao");

            entity.Property(e => e.FcpQstCodAs)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("fcp_qst_cod_as");

            entity.Property(e => e.FcpQstCodEl)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("fcp_qst_cod_el");

            entity.Property(e => e.FcpQstCodEm)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("fcp_qst_cod_em");

            entity.Property(e => e.FcpQstCodFr)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("fcp_qst_cod_fr");

            entity.Property(e => e.FcpQstCodIg)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("fcp_qst_cod_ig");

            entity.Property(e => e.FcpQstCodSn)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("fcp_qst_cod_sn");

            entity.Property(e => e.FcpQstCodSp)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("fcp_qst_cod_sp");

            entity.Property(e => e.FcpQstCodSv)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("fcp_qst_cod_sv");

            entity.Property(e => e.FcpQstCodTv)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("fcp_qst_cod_tv");

            entity.Property(e => e.FcpTempoEstimado)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("fcp_tempo_estimado");

            entity.Property(e => e.FcpTerapPsvCod).HasColumnName("fcp_terap_psv_cod");

            entity.Property(e => e.FcpTerapia)
                .HasColumnType("text")
                .HasColumnName("fcp_terapia");

            // IsFixedLength with a length of 10 yields char(10). A login shorter than 10
            // characters is stored padded with trailing spaces and comes back with those spaces.
            entity.Property(e => e.FcpUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("fcp_usr_login");
        });

        // The sequence is declared on the model outside the Fcp lambda, and no property configured
        // above draws values from it. EF Core defaults apply: a bigint sequence in the default
        // schema, starting at 1 and incrementing by 1.
        modelBuilder.HasSequence("CTH_LOG_SEQ");
    }
}
