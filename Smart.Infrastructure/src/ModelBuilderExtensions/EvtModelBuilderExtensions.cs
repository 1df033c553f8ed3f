/*
 * Maps the Evt entity onto the EVT table for Entity Framework Core. The mapping sets the table
 * name, a composite primary key, one index, and each column's name, SQL type, length and encoding.
 * Both ConfigureEvt overloads forward to Configure, and the parameterless one supplies "image" as
 * tipoBinario. It must run while the model is being built, such as inside OnModelCreating, before
 * EF Core finalizes the model.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class EvtModelBuilderExtensions
{
    public static void ConfigureEvt(this ModelBuilder modelBuilder)
    {
        // Supplies "image" as the binary type name and otherwise produces the same mapping as the
        // two-argument overload.
        Configure(modelBuilder, "image");
    }

    public static void ConfigureEvt(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // All Evt settings are applied in one Entity<Evt> call. Calling it again on the same
        // builder reconfigures the existing entity rather than adding a second one.
        modelBuilder.Entity<Evt>(entity =>
        {
            // A row is identified by the timestamp and login together. Two events recorded by the
            // same login with the same datetime value would violate evt_pk, which is named
            // explicitly rather than left to EF Core's naming.
            entity.HasKey(e => new { e.EvtDthr, e.EvtUsrLogin }).HasName("evt_pk");

            entity.ToTable("EVT");

            // This index is not unique, because there is no IsUnique call, so many events can
            // share one origin value. It backs lookups filtered on EVT_PACDEL_ORIGEM.
            entity.HasIndex(e => e.EvtPacdelOrigem, "evt_pacdel_idx");

            entity.Property(e => e.EvtDthr)
                .HasColumnType("datetime")
                .HasColumnName("EVT_DTHR");
            // Non-Unicode with a fixed length of 10 maps to char(10). A shorter login is stored
            // padded with spaces, and this padded value is part of the primary key.
            entity.Property(e => e.EvtUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EVT_USR_LOGIN");
            // Properties given only a column name take their SQL type and nullability from EF Core
            // conventions for their CLR type.
            entity.Property(e => e.EvtAudNum).HasColumnName("EVT_AUD_NUM");
            entity.Property(e => e.EvtAudSerie).HasColumnName("EVT_AUD_SERIE");
            entity.Property(e => e.EvtCnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("evt_cnv_cod");
            entity.Property(e => e.EvtContador).HasColumnName("evt_contador");
            // Variable-length non-Unicode text maps to varchar(250), so unlike the fixed-length
            // codes these values are not padded.
            entity.Property(e => e.EvtCriticidade)
                .HasMaxLength(250)
                .IsUnicode(false)
                .HasColumnName("EVT_CRITICIDADE");
            entity.Property(e => e.EvtDthrBaseFim)
                .HasColumnType("datetime")
                .HasColumnName("EVT_DTHR_BASE_FIM");
            entity.Property(e => e.EvtDthrBaseIni)
                .HasColumnType("datetime")
                .HasColumnName("EVT_DTHR_BASE_INI");
            entity.Property(e => e.EvtGrSesId).HasColumnName("EVT_GR_SES_ID");
            entity.Property(e => e.EvtHspNum).HasColumnName("EVT_HSP_NUM");
            // Holds exactly one non-Unicode character, stored as char(1).
            entity.Property(e => e.EvtIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("evt_ind_verao");
            entity.Property(e => e.EvtIpClient)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("evt_ip_client");
            entity.Property(e => e.EvtObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("EVT_OBS");
            entity.Property(e => e.EvtOsmNum).HasColumnName("EVT_OSM_NUM");
            entity.Property(e => e.EvtOsmSerie).HasColumnName("EVT_OSM_SERIE");
            entity.Property(e => e.EvtPacdelDestino).HasColumnName("EVT_PACDEL_DESTINO");
            entity.Property(e => e.EvtPacdelOrigem).HasColumnName("EVT_PACDEL_ORIGEM");
            entity.Property(e => e.EvtProcesso)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("EVT_PROCESSO");
            entity.Property(e => e.EvtRegAfetado)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("evt_reg_afetado");
            entity.Property(e => e.EvtRegistro)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("EVT_REGISTRO");
            entity.Property(e => e.EvtStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EVT_STR_COD");
            entity.Property(e => e.EvtUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("evt_utc");
            entity.Property(e => e.EvtUtcIso)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("evt_utc_iso");
        });
    }
}
