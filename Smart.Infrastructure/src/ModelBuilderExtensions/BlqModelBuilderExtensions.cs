/*
 * Maps the Blq entity onto the blq table for Entity Framework Core, with a composite key on
 * BlqPsvCod and BlqDthrIni. Both ConfigureBlq overloads delegate to Configure, and the
 * parameterless one passes "image" as tipoBinario. Configure sets the table, the key and each
 * column's name and type in one Entity<Blq> call. Every text column gets the Latin1_General_CI_AS
 * collation, so comparisons run by the database ignore case but not accents, and all but one of
 * those columns are fixed-length.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BlqModelBuilderExtensions
{
    public static void ConfigureBlq(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureBlq(this ModelBuilder modelBuilder, string tipoBinario) =>
        Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Blq>(entity =>
        {
            entity.ToTable("blq");

            // A row is identified by BlqPsvCod plus BlqDthrIni, in that column order. BlqDthrFim
            // is not part of the key, so for a given BlqPsvCod only the start time tells two rows
            // apart.
            entity.HasKey(e => new { e.BlqPsvCod, e.BlqDthrIni })
                .HasName("blq_pk");

            entity.Property(e => e.BlqPsvCod)
                .HasColumnName("blq_psv_cod");

            // SQL Server datetime rounds to steps of about 3 ms, so a start time may read back
            // slightly different from the in-memory value. This matters because that value is also
            // half of the key used to find the row.
            entity.Property(e => e.BlqDthrIni)
                .HasColumnName("blq_dthr_ini")
                .HasColumnType("datetime");

            entity.Property(e => e.BlqDthrFim)
                .HasColumnName("blq_dthr_fim")
                .HasColumnType("datetime");

            // Because the collation is set on the column, a query filter such as login == "abc"
            // matches a stored "ABC", and the space padding of char(10) is ignored by SQL Server's
            // equality check. The same comparison done in memory after loading is case-sensitive
            // and sees the padding.
            entity.Property(e => e.BlqUsrLogin)
                .HasColumnName("blq_usr_login")
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqDthrBloqueio)
                .HasColumnName("blq_dthr_bloqueio")
                .HasColumnType("datetime");

            // BlqMotivo becomes char(100), so a 20-character text reads back followed by 80
            // spaces.
            entity.Property(e => e.BlqMotivo)
                .HasColumnName("blq_motivo")
                .IsFixedLength()
                .HasMaxLength(100)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqCtfTipo)
                .HasColumnName("blq_ctf_tipo")
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqCtfCod)
                .HasColumnName("blq_ctf_cod")
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqLocCod)
                .HasColumnName("blq_loc_cod")
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqStrUnid)
                .HasColumnName("blq_str_unid")
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqDthrGera)
                .HasColumnName("blq_dthr_gera")
                .HasColumnType("datetime");

            entity.Property(e => e.BlqStrCod)
                .HasColumnName("blq_str_cod")
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqSmkTipo)
                .HasColumnName("blq_smk_tipo")
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqSmkCod)
                .HasColumnName("blq_smk_cod")
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqMotTipo)
                .HasColumnName("blq_mot_tipo")
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqMotCod)
                .HasColumnName("blq_mot_cod")
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            // Unlike the other text columns here, BlqCodExterno is varchar rather than char. It
            // keeps its stored length of up to 50 characters without space padding.
            entity.Property(e => e.BlqCodExterno)
                .HasColumnName("blq_cod_externo")
                .HasMaxLength(50)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");
            
            // BlqCtfTipo2 and BlqCtfCod2 repeat the sizes of BlqCtfTipo and BlqCtfCod: one and
            // five characters.
            entity.Property(e => e.BlqCtfTipo2)
                .HasColumnName("blq_ctf_tipo_2")
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");

            entity.Property(e => e.BlqCtfCod2)
                .HasColumnName("blq_ctf_cod_2")
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .UseCollation("Latin1_General_CI_AS");
        });
    }
}
