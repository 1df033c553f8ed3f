/*
 * Maps the Dll entity onto the dll table for Entity Framework Core on SQL Server, setting a
 * four-column composite primary key, two secondary indexes, and a column name and store type for
 * each property. Both ConfigureDll overloads forward to Configure, which applies everything in one
 * Entity<Dll> call. Unlike the dlg mapping, it registers no sequence.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class DllModelBuilderExtensions
{
    /// <summary>
    /// Default entry point, which forwards "image" as tipoBinario.
    /// </summary>
    public static void ConfigureDll(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureDll(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Shares its name and parameter list with DlgModelBuilderExtensions.Configure in this
    /// namespace, so call it through ConfigureDll or as DllModelBuilderExtensions.Configure to
    /// avoid an ambiguous extension call.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Smart.Domain.Entities.Dll>(entity =>
        {
            // Uniqueness spans all four parts, so two rows with equal DllOsmSerie, DllOsmNum and
            // DllSmmNum must still differ in DllDthr after datetime rounding. A fill factor of 80
            // leaves 20% of each page free.
            entity.HasKey(e => new { e.DllOsmSerie, e.DllOsmNum, e.DllSmmNum, e.DllDthr })
                  .HasName("dll_pk")
                  .HasFillFactor(80);

            entity.ToTable("dll");

            // DllDthr is last in the key, so time-range queries need their own index.
            entity.HasIndex(e => e.DllDthr, "dll_dthr_idx").HasFillFactor(80);
            // Serie comes before number, so this index supports lookups by DllPdlSerie alone or by
            // both columns, but not by DllPdlNum alone.
            entity.HasIndex(e => new { e.DllPdlSerie, e.DllPdlNum }, "dll_pdl_idx").HasFillFactor(80);

            entity.Property(e => e.DllOsmSerie)
                  .HasColumnName("dll_osm_serie");

            entity.Property(e => e.DllOsmNum)
                  .HasColumnName("dll_osm_num");

            entity.Property(e => e.DllSmmNum)
                  .HasColumnName("dll_smm_num");

            entity.Property(e => e.DllDthr)
                  .HasColumnType("datetime")
                  .HasColumnName("dll_dthr");

            entity.Property(e => e.DllContato)
                  .HasMaxLength(100)
                  .IsUnicode(false)
                  .HasColumnName("dll_contato");

            entity.Property(e => e.DllDthrRef)
                  .HasColumnType("datetime")
                  .HasColumnName("dll_dthr_ref");

            entity.Property(e => e.DllEdlCod)
                  .HasMaxLength(5)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dll_edl_cod");

            entity.Property(e => e.DllEmailDestino)
                  .HasMaxLength(255)
                  .IsUnicode(false)
                  .HasColumnName("dll_email_destino");

            // Unbounded text column, unlike dll_email_destino, which is capped at varchar(255).
            entity.Property(e => e.DllEmailOutros)
                  .HasColumnType("text")
                  .HasColumnName("dll_email_outros");

            entity.Property(e => e.DllGrSesId)
                  .HasColumnName("dll_gr_ses_id");

            entity.Property(e => e.DllIndChecado)
                  .HasMaxLength(1)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dll_ind_checado");

            entity.Property(e => e.DllIndEmailPsvSolic)
                  .HasMaxLength(1)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dll_ind_email_psv_solic");

            entity.Property(e => e.DllIndImp)
                  .HasMaxLength(1)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dll_ind_imp");

            entity.Property(e => e.DllIndVerao)
                  .HasMaxLength(1)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dll_ind_verao");

            entity.Property(e => e.DllMotCod)
                  .HasMaxLength(5)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dll_mot_cod");

            entity.Property(e => e.DllMotObs)
                  .HasMaxLength(255)
                  .IsUnicode(false)
                  .HasColumnName("dll_mot_obs");

            // Fixed char(3), so a two-character code is stored and read back with one trailing
            // space.
            entity.Property(e => e.DllMotTipo)
                  .HasMaxLength(3)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dll_mot_tipo");

            // Non-Unicode and bounded, so this maps to varchar(4000), and saving a longer note
            // fails rather than being silently cut.
            entity.Property(e => e.DllObs)
                  .HasMaxLength(4000)
                  .IsUnicode(false)
                  .HasColumnName("dll_obs");

            entity.Property(e => e.DllPdlNum)
                  .HasColumnName("dll_pdl_num");

            entity.Property(e => e.DllPdlSerie)
                  .HasColumnName("dll_pdl_serie");

            entity.Property(e => e.DllUsrLogin)
                  .HasMaxLength(10)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dll_usr_login");

            entity.Property(e => e.DllUtc)
                  .HasMaxLength(20)
                  .IsUnicode(false)
                  .HasColumnName("dll_utc");
        });
    }
}
