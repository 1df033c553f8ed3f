/*
 * Maps the Usg entity onto the USG table for Entity Framework Core. It sets a two-column key, the
 * column names, sizes and types, and three links. The ConfigureUsg overloads lead into Configure,
 * and the parameterless one passes "image". Two of the links use login columns, so each one is
 * paired with its own inverse collection to keep them apart.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class UsgModelBuilderExtensions
    {
        #region .methods
        /// <summary>
        /// Configure da entidade Usg usando o FluentsApi Padrão
        /// </summary>
        /// <param name="modelBuilder">modelBuilder</param>
        public static void ConfigureUsg(this ModelBuilder modelBuilder)
        {
            // This is a plain static call, so it binds to this class's Configure and not to the
            // extensions of the same name in the sibling classes.
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Configure da entidade Usg usando o FluentsApi
        /// </summary>
        /// <param name="modelBuilder">modelBuilder</param>
        /// <param name="tipoBinario">image | byte[]</param>
        public static void ConfigureUsg(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Configure da entidade Usg usando o FluentsApi
        /// </summary>
        /// <param name="modelBuilder">modelBuilder</param>
        /// <param name="tipoBinario">image | byte[]</param>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Usg>(entity =>
            {
                // The key (UsgUsrLogin, UsgGrpCod) allows one row per login and group. The same
                // login can appear with several groups, but never twice with the same group.
                entity.HasKey(e => new { e.UsgUsrLogin, e.UsgGrpCod })
                    .HasName("usg_pk");

                entity.ToTable("USG");

                entity.Property(e => e.UsgUsrLogin)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USG_USR_LOGIN");

                // With a fixed length of 3, a group code such as "A1" is stored and read back as
                // "A1 " with a trailing space.
                entity.Property(e => e.UsgGrpCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USG_GRP_COD");

                entity.Property(e => e.UsgDtFimVigencia)
                    .HasColumnType("datetime")
                    .HasColumnName("usg_dt_fim_vigencia");

                entity.Property(e => e.UsgDtIniVigencia)
                    .HasColumnType("datetime")
                    .HasColumnName("usg_dt_ini_vigencia");

                // Like the start and end dates, this uses SQL Server datetime, which rounds to
                // about 1/300 of a second.
                entity.Property(e => e.UsgDthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("USG_DTHR_REG");

                entity.Property(e => e.UsgNivel)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USG_NIVEL");

                entity.Property(e => e.UsgUsrDelegante)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("usg_usr_delegante");

                entity.Property(e => e.UsgUsrLoginReg)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USG_USR_LOGIN_REG");

                // UsgGrpCod is both part of the key and a foreign key. ClientSetNull puts no
                // cascade on usg_grp_fk, so a referenced group cannot be deleted while USG rows
                // use it.
                entity.HasOne(d => d.UsgGrpCodNavigation)
                    .WithMany(p => p.Usgs)
                    .HasForeignKey(d => d.UsgGrpCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("usg_grp_fk");

                // Both this link and the next one run from a login column. Each is tied to a
                // different inverse collection, so EF builds two separate relationships with their
                // own constraints, usg_usr_fk and usg_usr_fk2, instead of merging them into one.
                entity.HasOne(d => d.UsgUsrLoginNavigation)
                    .WithMany(p => p.UsgUsgUsrLoginNavigations)
                    .HasForeignKey(d => d.UsgUsrLogin)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("usg_usr_fk");

                // UsgUsrLoginReg is not part of the key, so this link can change without touching
                // the row's identity.
                entity.HasOne(d => d.UsgUsrLoginRegNavigation)
                    .WithMany(p => p.UsgUsgUsrLoginRegNavigations)
                    .HasForeignKey(d => d.UsgUsrLoginReg)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("usg_usr_fk2");
            });
        }        
    
    }
    #endregion .methods
}
