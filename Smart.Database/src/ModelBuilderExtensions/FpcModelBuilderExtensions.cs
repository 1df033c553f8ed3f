/*
 * Maps the Fpc entity onto the FPC table with a two-column composite key, three datetime columns,
 * fixed- and variable-width non-Unicode text, and database defaults on two flag columns.
 * ConfigureFpc, with or without tipoBinario, ends in Configure, and the parameterless form passes
 * "image". FpcFpcSerie and FpcFpcNum are mapped only as plain columns, and no relationship is
 * declared between them and the key.
 */
namespace Smart.Database.ModelBuilderExtensions
{
    using Microsoft.EntityFrameworkCore;
    using Smart.Database.Models;

    public static class FpcModelBuilderExtensions
    {
        public static void ConfigureFpc(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureFpc(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Fpc>(entity =>
            {
                // The key column order is FpcSerie then FpcNum. Key lookups such as Find must
                // therefore pass the serie value first and the number second.
                entity.HasKey(e => new { e.FpcSerie, e.FpcNum })
                    .HasName("fpc_pk");

                entity.ToTable("FPC");

                // Both key columns have only a name, so their store types come from the CLR
                // property types.
                entity.Property(e => e.FpcSerie).HasColumnName("FPC_SERIE");

                entity.Property(e => e.FpcNum).HasColumnName("FPC_NUM");

                entity.Property(e => e.FpcCnvCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("FPC_CNV_COD")
                    .IsFixedLength();

                // SQL Server datetime keeps time in steps of about 3.33 ms, so 10:00:00.001 is
                // stored as 10:00:00.000. An in-memory DateTime can therefore differ from the same
                // value after a round trip.
                entity.Property(e => e.FpcDthr)
                    .HasColumnName("FPC_DTHR")
                    .HasColumnType("datetime");

                entity.Property(e => e.FpcDthrCanc)
                    .HasColumnName("FPC_DTHR_CANC")
                    .HasColumnType("datetime");

                entity.Property(e => e.FpcDthrReceb)
                    .HasColumnName("FPC_DTHR_RECEB")
                    .HasColumnType("datetime");

                entity.Property(e => e.FpcFpcNum).HasColumnName("FPC_FPC_NUM");

                entity.Property(e => e.FpcFpcSerie).HasColumnName("FPC_FPC_SERIE");

                // With HasDefaultValue("N"), EF omits this column from the INSERT when the
                // property is still null on a new row, so the row gets "N". Any non-null value is
                // sent as given.
                entity.Property(e => e.FpcIndCienteRecebido)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("FPC_IND_CIENTE_RECEBIDO")
                    .IsFixedLength();

                entity.Property(e => e.FpcObs)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("FPC_OBS");

                entity.Property(e => e.FpcObsReceb)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("FPC_OBS_RECEB");

                entity.Property(e => e.FpcStatus)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("FPC_STATUS")
                    .IsFixedLength();

                entity.Property(e => e.FpcStrSolic)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("FPC_STR_SOLIC")
                    .IsFixedLength();

                // The default works the same way as above: a null FpcTipo on insert becomes "F".
                entity.Property(e => e.FpcTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("F")
                    .HasColumnName("FPC_TIPO")
                    .IsFixedLength();

                // The three login columns are char(10), so a login such as "ana" is stored and
                // read back as "ana" followed by seven spaces.
                entity.Property(e => e.FpcUsrLogin)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("FPC_USR_LOGIN")
                    .IsFixedLength();

                entity.Property(e => e.FpcUsrLoginCanc)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("FPC_USR_LOGIN_CANC")
                    .IsFixedLength();

                entity.Property(e => e.FpcUsrLoginReceb)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("FPC_USR_LOGIN_RECEB")
                    .IsFixedLength();
            });
        }
    }
}
