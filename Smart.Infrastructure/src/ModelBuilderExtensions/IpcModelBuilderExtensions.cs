using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class IpcModelBuilderExtensions
{
    /// <summary>
    /// Forwards to Configure with "image" as the tipoBinario argument.
    /// </summary>
    public static void ConfigureIpc(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
        
    /// <summary>
    /// Lets the caller pick the tipoBinario string instead of the "image" default.
    /// </summary>
    public static void ConfigureIpc(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Maps the Ipc entity onto the IPC table: its key, index, column names and types, and its
        // link to Fpc.
        modelBuilder.Entity<Ipc>(entity =>
        {
            // The primary key is built from all four columns together, so one Fpc series and
            // number can appear in many rows as long as the Osm series and number differ.
            entity.HasKey(e => new { e.IpcFpcSerie, e.IpcFpcNum, e.IpcOsmSerie, e.IpcOsmNum })
                .HasName("ipc_pk");
            entity.Property(e => e.IpcPacReg).HasColumnName("IPC_PAC_REG");
            entity.Property(e => e.IpcHspNum).HasColumnName("IPC_HSP_NUM");
            entity.Property(e => e.IpcExaCod).HasColumnName("IPC_EXA_COD");

            entity.ToTable("IPC");

            // The primary key starts with the Fpc columns, so this separate index is what serves
            // lookups by Osm series and number alone.
            entity.HasIndex(e => new { e.IpcOsmSerie, e.IpcOsmNum }, "ipc_osm_idx");

            entity.Property(e => e.IpcFpcSerie).HasColumnName("IPC_FPC_SERIE");

            entity.Property(e => e.IpcFpcNum).HasColumnName("IPC_FPC_NUM");

            entity.Property(e => e.IpcOsmSerie).HasColumnName("IPC_OSM_SERIE");

            entity.Property(e => e.IpcOsmNum).HasColumnName("IPC_OSM_NUM");

            // IsUnicode(false) keeps this a non-Unicode text column of at most 255 characters.
            entity.Property(e => e.IpcDevObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("IPC_DEV_OBS");

            entity.Property(e => e.IpcDthrDev)
                .HasColumnType("datetime")
                .HasColumnName("IPC_DTHR_DEV");

            entity.Property(e => e.IpcObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("IPC_OBS");

            // A one-character, fixed-length, non-Unicode column.
            entity.Property(e => e.IpcStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("IPC_STATUS");

            entity.Property(e => e.IpcUsrLoginDev)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("IPC_USR_LOGIN_DEV");

            // numeric(14, 2) holds 14 digits with 2 after the point, so the largest value is
            // 999999999999.99.
            entity.Property(e => e.IpcValor)
                .HasColumnType("numeric(14, 2)")
                .HasColumnName("IPC_VALOR");

            entity.Property(e => e.IpcValorAjuste)
                .HasColumnType("numeric(14, 2)")
                .HasColumnName("IPC_VALOR_AJUSTE");

            entity.Property(e => e.IpcValorBruto)
                .HasColumnType("numeric(14, 2)")
                .HasColumnName("IPC_VALOR_BRUTO");

            // Each Ipc points to one Fpc through the same two columns that lead the primary key.
            // ClientSetNull leaves the database with no cascade on delete.
            entity.HasOne(d => d.Fpc)
                .WithMany(p => p.Ipcs)
                .HasForeignKey(d => new { d.IpcFpcSerie, d.IpcFpcNum })
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("ipc_fpc_fk");
        });
    }
}
