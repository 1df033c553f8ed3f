/*
 * Maps the Pde entity onto the PDE table for Entity Framework Core: its primary key, column names,
 * lengths, types and one default value. Both ConfigurePde overloads only forward to Configure,
 * which registers the whole mapping in a single Entity<Pde> call, so it must run while the model
 * is being built. The parameterless overload passes "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class PdeModelBuilderExtensions
    {
        /// <summary>
        /// Callers with no binary column type of their own get "image" passed on as tipoBinario.
        /// </summary>
        public static void ConfigurePde(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Forwards tipoBinario unchanged; the unqualified call binds to this class's own
        /// Configure, not to a same-signature Configure in another class.
        /// </summary>
        public static void ConfigurePde(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // Every setting for Pde sits inside this one builder lambda, so repeated calls update
            // the same entity mapping rather than adding a second one.
            modelBuilder.Entity<Smart.Domain.Entities.Pde>(entity =>
            {
                // The constraint name is fixed as pde_pk rather than left to the
                // convention-generated key name.
                entity.HasKey(e => e.PdeNum)
                      .HasName("pde_pk");

                entity.ToTable("PDE");

                // With ValueGeneratedNever, the caller must set PdeNum before SaveChanges, because
                // the database is not expected to produce it. Two new entities with the same
                // number conflict in the change tracker.
                entity.Property(e => e.PdeNum)
                      .ValueGeneratedNever()
                      .HasColumnName("PDE_NUM");

                // Fixed length plus non-Unicode gives an 8-character single-byte char column.
                // Shorter values come back padded with trailing spaces.
                entity.Property(e => e.PdeCidCod)
                      .HasMaxLength(8)
                      .IsFixedLength()
                      .IsUnicode(false)
                      .HasColumnName("PDE_CID_COD");

                entity.Property(e => e.PdeCidTip)
                      .HasMaxLength(1)
                      .IsFixedLength()
                      .IsUnicode(false)
                      .HasColumnName("PDE_CID_TIP");

                entity.Property(e => e.PdeDescr)
                      .HasMaxLength(255)
                      .IsUnicode(false)
                      .HasColumnName("PDE_DESCR");

                // Sets the column type to datetime in place of the provider's default mapping for
                // the CLR type; the two other timestamp columns below do the same.
                entity.Property(e => e.PdeDthr)
                      .HasColumnType("datetime")
                      .HasColumnName("PDE_DTHR");

                entity.Property(e => e.PdeDthrAlter)
                      .HasColumnType("datetime")
                      .HasColumnName("PDE_DTHR_ALTER");

                entity.Property(e => e.PdeDthrReg)
                      .HasColumnType("datetime")
                      .HasColumnName("PDE_DTHR_REG");

                // The column type is text, so this field has no length limit here, unlike the
                // 255-character PdeDescr and PdeObs.
                entity.Property(e => e.PdeEvol)
                      .HasColumnType("text")
                      .HasColumnName("PDE_EVOL");

                entity.Property(e => e.PdeHspNum)
                      .HasColumnName("PDE_HSP_NUM");

                entity.Property(e => e.PdeNanCod)
                      .HasMaxLength(8)
                      .IsFixedLength()
                      .IsUnicode(false)
                      .HasColumnName("PDE_NAN_COD");

                entity.Property(e => e.PdeObs)
                      .HasMaxLength(255)
                      .IsUnicode(false)
                      .HasColumnName("PDE_OBS");

                entity.Property(e => e.PdePacReg)
                      .HasColumnName("PDE_PAC_REG");

                entity.Property(e => e.PdePdeNum)
                      .HasColumnName("PDE_PDE_NUM");

                entity.Property(e => e.PdePri)
                      .HasMaxLength(1)
                      .IsFixedLength()
                      .IsUnicode(false)
                      .HasColumnName("PDE_PRI");

                entity.Property(e => e.PdeStat)
                      .HasMaxLength(1)
                      .IsFixedLength()
                      .IsUnicode(false)
                      .HasColumnName("PDE_STAT");

                // If PdeTipo is left at its CLR default on insert, EF leaves the column out of the
                // insert and the database stores "D". The stored value is then read back into the
                // entity.
                entity.Property(e => e.PdeTipo)
                      .HasMaxLength(1)
                      .IsFixedLength()
                      .IsUnicode(false)
                      .HasDefaultValue("D")
                      .HasColumnName("PDE_TIPO");

                // The two login columns are fixed at 10 characters, so longer logins do not fit.
                entity.Property(e => e.PdeUsrLoginAlter)
                      .HasMaxLength(10)
                      .IsFixedLength()
                      .IsUnicode(false)
                      .HasColumnName("PDE_USR_LOGIN_ALTER");

                entity.Property(e => e.PdeUsrLoginReg)
                      .HasMaxLength(10)
                      .IsFixedLength()
                      .IsUnicode(false)
                      .HasColumnName("PDE_USR_LOGIN_REG");
            });
        }
    }
}
