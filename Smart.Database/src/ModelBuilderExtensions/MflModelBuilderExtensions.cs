/*
 * Maps the Mfl entity onto the MFL table for Entity Framework Core. It sets a composite key, four
 * named indexes, the column names and types, and a link from MflLocOrigemChamada to a principal
 * entity's Mfls collection. Both ConfigureMfl overloads end in Configure, which registers all of
 * this in one Entity<Mfl> call, so it must run during model building.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class MflModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point: passes the literal "image" as tipoBinario and then follows the
    /// same path as the overload below.
    /// </summary>
    public static void ConfigureMfl(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureMfl(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
                modelBuilder.Entity<Mfl>(entity =>
                {
                    // A row is identified by the timestamp and sender pair, and EF tracks entities
                    // by that pair. A second row with the same MflDthr and MflUsrRemetente
                    // conflicts with the key.
                    entity.HasKey(e => new { e.MflDthr, e.MflUsrRemetente })
                        .HasName("mfl_pk");

                    entity.ToTable("MFL");

                    // Column order matters in a composite index. This one can serve lookups that
                    // filter on MflPacReg first, optionally narrowed by the later columns, but not
                    // queries on MflFleStrCod alone.
                    entity.HasIndex(e => new { e.MflPacReg, e.MflFlePsvCod, e.MflFleDthrCheg, e.MflFleStrCod }, "mfl_pac_idx");

                    entity.HasIndex(e => new { e.MflStatus, e.MflDestino, e.MflUsrDestino }, "mfl_stat_idx");

                    entity.HasIndex(e => e.MflStrDestino, "mfl_str_idx");

                    // MflUsrDestino is also the third column of mfl_stat_idx, so this separate
                    // index is what lets a filter on it alone use a leading column.
                    entity.HasIndex(e => e.MflUsrDestino, "mfl_usr_idx");

                    entity.Property(e => e.MflDthr)
                        .HasColumnType("datetime")
                        .HasColumnName("MFL_DTHR");

                    // IsFixedLength with IsUnicode(false) and length 10 gives a fixed-width
                    // non-Unicode column. A shorter user code comes back padded with trailing
                    // spaces, which matters when comparing values in code.
                    entity.Property(e => e.MflUsrRemetente)
                        .IsFixedLength()
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .HasColumnName("MFL_USR_REMETENTE");

                    entity.Property(e => e.MflDestino)
                        .IsFixedLength()
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasColumnName("MFL_DESTINO");

                    entity.Property(e => e.MflFleDthrCheg)
                        .HasColumnType("datetime")
                        .HasColumnName("MFL_FLE_DTHR_CHEG");

                    // Only the name is set here, so the column type follows from the property's
                    // CLR type under the provider's conventions.
                    entity.Property(e => e.MflFlePsvCod).HasColumnName("MFL_FLE_PSV_COD");

                    entity.Property(e => e.MflFleStrCod)
                        .IsFixedLength()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnName("MFL_FLE_STR_COD");

                    entity.Property(e => e.MflGrSesId).HasColumnName("MFL_GR_SES_ID");

                    entity.Property(e => e.MflIndUrg)
                        .IsFixedLength()
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasColumnName("MFL_IND_URG");

                    entity.Property(e => e.MflLocOrigemChamada)
                        .IsFixedLength()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnName("MFL_LOC_ORIGEM_CHAMADA");

                    // numeric(8, 0) holds whole numbers of at most eight digits, so the largest
                    // value is 99999999.
                    entity.Property(e => e.MflPacReg)
                        .HasColumnType("numeric(8, 0)")
                        .HasColumnName("MFL_PAC_REG");

                    entity.Property(e => e.MflStatus)
                        .IsFixedLength()
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasColumnName("MFL_STATUS");

                    entity.Property(e => e.MflStrDestino)
                        .IsFixedLength()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnName("MFL_STR_DESTINO");

                    entity.Property(e => e.MflTexto)
                        .HasColumnType("text")
                        .HasColumnName("MFL_TEXTO");

                    entity.Property(e => e.MflUsrDestino)
                        .IsFixedLength()
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .HasColumnName("MFL_USR_DESTINO");

                    entity.Property(e => e.MflUsrLeitura)
                        .IsFixedLength()
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .HasColumnName("MFL_USR_LEITURA");

                    // The foreign key is the three-character MflLocOrigemChamada column, matched
                    // against the principal's key. Each Mfl points to at most one such row, and
                    // that row reaches its Mfl rows through Mfls.
                    entity.HasOne(d => d.MflLocOrigemChamadaNavigation)
                        .WithMany(p => p.Mfls)
                        .HasForeignKey(d => d.MflLocOrigemChamada)
                        .HasConstraintName("mfl_loc_fk");
                });
}
    }
}
