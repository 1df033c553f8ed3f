/*
 * Maps Hhs onto table hhs, keyed by seven columns together, and declares a database trigger on the
 * table. Most columns are fixed-length non-Unicode char fields, and two flags default to "S" in
 * the database. Both ConfigureHhs overloads delegate to Configure, which builds the mapping in one
 * Entity<Hhs> call.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class HhsModelBuilderExtensions
    {
        public static void ConfigureHhs(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        public static void ConfigureHhs(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Hhs>(entity =>
                {
                    // A row is identified only by all seven values together. EF will not let a
                    // tracked entity's key values be modified, so changing any of them has to be
                    // done as a delete plus an insert.
                    entity.HasKey(e => new { e.HhsPsvCod, e.HhsCtfTipo, e.HhsCtfCod, e.HhsDia, e.HhsSmkTipo, e.HhsSmkCod, e.HhsStrUnid })
                        .HasName("hhs_pk");

                    // Declaring the trigger tells the SQL Server provider that the table has one,
                    // so SaveChanges avoids the OUTPUT clause, which SQL Server rejects on tables
                    // with triggers. Without this declaration, saves to hhs would fail.
                    entity.ToTable("hhs", tb => tb.HasTrigger("tg_hhs_smk_inativo"));

                    entity.Property(e => e.HhsPsvCod)
                        .HasColumnName("hhs_psv_cod");

                    entity.Property(e => e.HhsCtfTipo)
                        .IsFixedLength()
                        .HasColumnName("hhs_ctf_tipo")
                        .HasMaxLength(1)
                        .IsUnicode(false);

                    entity.Property(e => e.HhsCtfCod)
                        .IsFixedLength()
                        .HasColumnName("hhs_ctf_cod")
                        .HasMaxLength(5)
                        .IsUnicode(false);

                    entity.Property(e => e.HhsDia)
                        .HasColumnName("hhs_dia");

                    entity.Property(e => e.HhsSmkTipo)
                        .IsFixedLength()
                        .HasColumnName("hhs_smk_tipo")
                        .HasMaxLength(1)
                        .IsUnicode(false);

                    entity.Property(e => e.HhsSmkCod)
                        .IsFixedLength()
                        .HasColumnName("hhs_smk_cod")
                        .HasMaxLength(8)
                        .IsUnicode(false);

                    entity.Property(e => e.HhsStrUnid)
                        .IsFixedLength()
                        .HasColumnName("hhs_str_unid")
                        .HasMaxLength(3)
                        .IsUnicode(false);

                    // The four start and end columns are char(5): a stored value shorter than five
                    // characters comes back padded with trailing spaces, so comparisons on the
                    // read value have to allow for that.
                    entity.Property(e => e.HhsHoraFim)
                        .IsFixedLength()
                        .HasColumnName("hhs_hora_fim")
                        .HasMaxLength(5)
                        .IsUnicode(false);

                    entity.Property(e => e.HhsHoraFim2)
                        .IsFixedLength()
                        .HasColumnName("hhs_hora_fim_2")
                        .HasMaxLength(5)
                        .IsUnicode(false);

                    entity.Property(e => e.HhsHoraIni)
                        .IsFixedLength()
                        .HasColumnName("hhs_hora_ini")
                        .HasMaxLength(5)
                        .IsUnicode(false);

                    entity.Property(e => e.HhsHoraIni2)
                        .IsFixedLength()
                        .HasColumnName("hhs_hora_ini_2")
                        .HasMaxLength(5)
                        .IsUnicode(false);

                    // EF leaves a null indicator out of the INSERT, so the database fills in "S".
                    // hhs_ind_atende below behaves the same way, while hhs_ind_verao has no
                    // default.
                    entity.Property(e => e.HhsIndAgenda)
                        .IsFixedLength()
                        .HasColumnName("hhs_ind_agenda")
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasDefaultValue("S");

                    entity.Property(e => e.HhsIndAtende)
                        .IsFixedLength()
                        .HasColumnName("hhs_ind_atende")
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasDefaultValue("S");

                    entity.Property(e => e.HhsIndVerao)
                        .IsFixedLength()
                        .HasColumnName("hhs_ind_verao")
                        .HasMaxLength(1)
                        .IsUnicode(false);

                    // hhs_locais and hhs_utc are varchar, not char, so they keep their exact
                    // length up to 255 and 20 characters respectively.
                    entity.Property(e => e.HhsLocais)
                        .HasColumnName("hhs_locais")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    entity.Property(e => e.HhsUtc)
                        .HasColumnName("hhs_utc")
                        .HasMaxLength(20)
                        .IsUnicode(false);
                }
            );
        }
    }
}
