/*
 * Maps the Uaf entity onto the UAF table in the EF Core model. It defines a composite key of
 * function code and user login, fixed-length non-Unicode text columns, datetime validity columns,
 * and two foreign keys that make each row a link between a function entity and a user entity. Both
 * ConfigureUaf overloads pass straight to Configure, which adds this configuration to the given
 * ModelBuilder. Call it during model building, typically from OnModelCreating, before the model is
 * finalized.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class UafModelBuilderExtensions
    {
        public static void ConfigureUaf(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        public static void ConfigureUaf(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Models.Uaf>(entity =>
            {
                // Key column order follows the anonymous type, function code first, and the
                // primary key constraint is named uaf_pk.
                entity.HasKey(e => new { e.UafFncCod, e.UafUsrLogin })
                    .HasName("uaf_pk");

                entity.ToTable("UAF");

                // Max length plus non-Unicode plus fixed length maps to a fixed-width char column
                // (char(8) on SQL Server), so stored values are padded to eight characters.
                entity.Property(e => e.UafFncCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("UAF_FNC_COD");

                entity.Property(e => e.UafUsrLogin)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("UAF_USR_LOGIN");

                // Column names mix upper and lower case and are given verbatim, so any edit must
                // keep the exact spelling used by the table.
                entity.Property(e => e.UafDtFimVigencia)
                    .HasColumnType("datetime")
                    .HasColumnName("uaf_dt_fim_vigencia");

                entity.Property(e => e.UafDtIniVigencia)
                    .HasColumnType("datetime")
                    .HasColumnName("uaf_dt_ini_vigencia");

                entity.Property(e => e.UafIndAcesso)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("UAF_IND_ACESSO");

                entity.Property(e => e.UafIndVerao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("uaf_ind_verao");

                entity.Property(e => e.UafUsrDelegante)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("uaf_usr_delegante");

                // Unlike the other text columns this one is not fixed-length, so it maps to a
                // variable-width column of up to 20 characters.
                entity.Property(e => e.UafUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("uaf_utc");

                // ClientSetNull adds no cascade on the database constraint; when a principal is
                // deleted, EF Core itself nulls the key on dependents it is tracking.
                entity.HasOne(d => d.UafFncCodNavigation)
                    .WithMany(p => p.Uafs)
                    .HasForeignKey(d => d.UafFncCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("uaf_fnc_fk");

                entity.HasOne(d => d.UafUsrLoginNavigation)
                    .WithMany(p => p.Uafs)
                    .HasForeignKey(d => d.UafUsrLogin)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("uaf_usr_fk");
            });
        }
    }
}
