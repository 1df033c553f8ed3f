/*
 * Maps the Ipc entity onto the upper-case IPC table with EF Core's fluent API: a four-column
 * primary key, an index on the OSM pair, upper-case column names, text and amount columns, and a
 * link to an Fpc parent through the first two key columns. Both ConfigureIpc overloads only
 * forward to Configure, which records the whole mapping in a single Entity<Ipc> call.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class IpcModelBuilderExtensions
    {
        public  static void ConfigureIpc(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureIpc(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Ipc>(entity =>
            {
                // Key column order is FPC serie and number, then OSM serie and number; queries
                // that filter only on the OSM pair can't seek on this key, and ipc_osm_idx below
                // covers that case.
                entity.HasKey(e => new { e.IpcFpcSerie, e.IpcFpcNum, e.IpcOsmSerie, e.IpcOsmNum })
                    .HasName("ipc_pk");

                entity.ToTable("IPC");

                entity.HasIndex(e => new { e.IpcOsmSerie, e.IpcOsmNum }, "ipc_osm_idx");

                entity.Property(e => e.IpcFpcSerie).HasColumnName("IPC_FPC_SERIE");

                entity.Property(e => e.IpcFpcNum).HasColumnName("IPC_FPC_NUM");

                entity.Property(e => e.IpcOsmSerie).HasColumnName("IPC_OSM_SERIE");

                entity.Property(e => e.IpcOsmNum).HasColumnName("IPC_OSM_NUM");

                entity.Property(e => e.IpcDevObs)
                    .HasColumnName("IPC_DEV_OBS")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.IpcDthrDev)
                    .HasColumnName("IPC_DTHR_DEV")
                    .HasColumnType("datetime");

                entity.Property(e => e.IpcObs)
                    .HasColumnName("IPC_OBS")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.IpcStatus)
                    .HasColumnName("IPC_STATUS")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IpcUsrLoginDev)
                    .HasColumnName("IPC_USR_LOGIN_DEV")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                // All three amounts use numeric(14, 2), which allows two decimals and up to twelve
                // integer digits, e.g. 123456789012.34.
                entity.Property(e => e.IpcValor)
                    .HasColumnName("IPC_VALOR")
                    .HasColumnType("numeric(14, 2)");

                entity.Property(e => e.IpcValorAjuste)
                    .HasColumnName("IPC_VALOR_AJUSTE")
                    .HasColumnType("numeric(14, 2)");

                entity.Property(e => e.IpcValorBruto)
                    .HasColumnName("IPC_VALOR_BRUTO")
                    .HasColumnType("numeric(14, 2)");

                // The composite foreign key is matched by position against Fpc's primary key, so
                // its two columns must stay in the same order as that key; ClientSetNull adds no
                // database cascade to ipc_fpc_fk.
                entity.HasOne(d => d.Fpc)
                    .WithMany(p => p.Ipcs)
                    .HasForeignKey(d => new { d.IpcFpcSerie, d.IpcFpcNum })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("ipc_fpc_fk");
            });

        }
    }
}
