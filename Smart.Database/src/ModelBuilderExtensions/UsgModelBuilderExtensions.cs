/*
 * Maps the Usg entity onto the USG table in the EF Core model. Each row is keyed by a user login
 * and a group code, and it links a user to a group with validity dates, a level flag, a delegating
 * user and a record of who registered it and when. Both ConfigureUsg overloads pass straight to
 * Configure, which adds the table, column and relationship setup to the given ModelBuilder. The
 * user entity is referenced twice, through the member login and the registering login, so each
 * reference is tied to its own collection on that entity.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class UsgModelBuilderExtensions
    {
        public static void ConfigureUsg(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        public static void ConfigureUsg(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Models.Usg>(entity =>
            {
                // The primary key is login first, then group code, under the constraint name
                // usg_pk; a user can belong to a given group only once.
                entity.HasKey(e => new { e.UsgUsrLogin, e.UsgGrpCod })
                    .HasName("usg_pk");

                entity.ToTable("USG");

                entity.Property(e => e.UsgUsrLogin)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USG_USR_LOGIN");

                // Group code is a three-character fixed-width non-Unicode column, so it must match
                // the key length on the group side of usg_grp_fk.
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

                // This registration timestamp pairs with USG_USR_LOGIN_REG below to record when
                // and by whom the membership was entered.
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

                entity.HasOne(d => d.UsgGrpCodNavigation)
                    .WithMany(p => p.Usgs)
                    .HasForeignKey(d => d.UsgGrpCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("usg_grp_fk");

                // This relationship and the next both point at the user entity. Each names a
                // distinct inverse collection so EF Core can tell the member login from the
                // registering login; if both used one collection, the two relationships would
                // clash.
                entity.HasOne(d => d.UsgUsrLoginNavigation)
                    .WithMany(p => p.UsgUsgUsrLoginNavigations)
                    .HasForeignKey(d => d.UsgUsrLogin)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("usg_usr_fk");

                // The constraint name usg_usr_fk2 separates this second user foreign key from
                // usg_usr_fk. ClientSetNull adds no database cascade, so tracked dependents have
                // this key set to null by EF Core.
                entity.HasOne(d => d.UsgUsrLoginRegNavigation)
                    .WithMany(p => p.UsgUsgUsrLoginRegNavigations)
                    .HasForeignKey(d => d.UsgUsrLoginReg)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("usg_usr_fk2");
            });
        }
    }
}
