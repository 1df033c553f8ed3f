/*
 * Maps the Uaf entity onto the UAF table for Entity Framework Core. It sets a two-column key, the
 * exact column names, sizes and types, and two links to other entities. Both ConfigureUaf
 * overloads lead into Configure, and the parameterless one passes "image". This must run while the
 * EF model is being built, because the model is fixed once a context first uses it.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class UafModelBuilderExtensions
    {
        #region .methods
        /// <summary>
        /// Configure da entidade Uaf usando o FluentsApi Padrão
        /// </summary>
        /// <param name="modelBuilder">modelBuilder</param>
        public static void ConfigureUaf(this ModelBuilder modelBuilder)
        {
            // Calls Configure as a plain static call, so it binds to this class's own method and
            // not to the Configure extensions of the same name in the sibling classes.
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Configure da entidade Uaf usando o FluentsApi
        /// </summary>
        /// <param name="modelBuilder">modelBuilder</param>
        /// <param name="tipoBinario">image | byte[]</param>
        public static void ConfigureUaf(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Configure da entidade Uaf usando o FluentsApi
        /// </summary>
        /// <param name="modelBuilder">modelBuilder</param>
        /// <param name="tipoBinario">image | byte[]</param>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Uaf>(entity =>
            {
                // The key is the pair (UafFncCod, UafUsrLogin), named uaf_pk. ('ABC','u1') and
                // ('ABC','u2') can exist side by side, but a second ('ABC','u1') is rejected.
                entity.HasKey(e => new { e.UafFncCod, e.UafUsrLogin })
                    .HasName("uaf_pk");

                entity.ToTable("UAF");

                // Non-Unicode with a fixed length of 8 gives char(8) on SQL Server, so a stored
                // "ABC" is read back padded with spaces to eight characters.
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

                // SQL Server datetime rounds to about 1/300 of a second and cannot hold dates
                // before 1753, so a DateTime that is written can come back slightly different.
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

                // This is variable length, unlike the other text columns here, so values of up to
                // 20 characters are stored without padding.
                entity.Property(e => e.UafUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("uaf_utc");

                // Each part of the key is also a foreign key. With ClientSetNull the database
                // constraint gets no cascade action, so deleting a referenced row is refused while
                // UAF rows still point to it.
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
    #endregion .methods
}
