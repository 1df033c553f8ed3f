using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CtrSsModelBuilderExtensions
{
    /// <summary>
    /// Configura o modelo CtrSs no ModelBuilder com propriedades e restrições específicas.
    /// </summary>
    /// <param name="modelBuilder">Instância de ModelBuilder.</param>
    public static void ConfigureCtrSs(this ModelBuilder modelBuilder)
    {
        // Supplies "image" as the binary column type for callers that don't choose one.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura o modelo CtrSs no ModelBuilder com propriedades e restrições específicas.
    /// </summary>
    /// <param name="modelBuilder">Instância de ModelBuilder.</param>
    /// <param name="tipoBinario">Parâmetro ignorado, mantido por conveniência.</param>
    public static void ConfigureCtrSs(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configura o modelo CtrSs no ModelBuilder com propriedades e restrições específicas.
    /// </summary>
    /// <param name="modelBuilder">Instância de ModelBuilder.</param>
    /// <param name="tipoBinario">Parâmetro ignorado, mantido por conveniência.</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CtrSs>(entity =>
        {
            // One settings row per company. The company code is the whole key.
            entity.HasKey(e => e.CtrSEmpCod);

            entity.ToTable("ctr_ss");

            // The caller assigns the company code, so the database never generates it and inserts
            // must supply it.
            entity.Property(e => e.CtrSEmpCod)
                .ValueGeneratedNever()
                .HasColumnName("ctr_s_emp_cod");
            // The start and end of the contract's validity are stored separately. Nothing here
            // ties them together, so an end earlier than the start is not refused by this mapping.
            entity.Property(e => e.CtrSDtVigFim)
                .HasColumnType("datetime")
                .HasColumnName("ctr_s_dt_vig_fim");
            entity.Property(e => e.CtrSDtVigIni)
                .HasColumnType("datetime")
                .HasColumnName("ctr_s_dt_vig_ini");
            // Up to one character, but without fixed length, so an empty string stays empty rather
            // than being padded to a blank.
            entity.Property(e => e.CtrSIndServProc)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ctr_s_ind_serv_proc");
            // numeric(5, 2) allows up to 999.99 with two decimals. A discount of 12.345 is stored
            // rounded to two places, e.g. 12.35 when rounding half up.
            entity.Property(e => e.CtrSPercDesc)
                .HasColumnType("numeric(5, 2)")
                .HasColumnName("ctr_s_perc_desc");
            entity.Property(e => e.CtrSTipoCobBen)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ctr_s_tipo_cob_ben");
            entity.Property(e => e.CtrSTipoCobertura)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ctr_s_tipo_cobertura");
            entity.Property(e => e.CtrSTipoCtr)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ctr_s_tipo_ctr");
        });
    }
}
