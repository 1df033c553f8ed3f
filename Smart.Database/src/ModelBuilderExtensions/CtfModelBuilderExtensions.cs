/*
 * Maps the Ctf entity onto the CTF table for Entity Framework Core, covering a two-part key,
 * column names, lengths, store types, two database defaults and a link from a row to another CTF
 * row. Both ConfigureCtf overloads forward to Configure. Configure registers everything inside one
 * Entity<Ctf> callback, so it takes effect only when called while the context builds its model.
 * Calling it again reapplies the same settings to the same entity.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CtfModelBuilderExtensions
{
    /// <summary>
    /// This parameterless overload passes "image" as tipoBinario and otherwise behaves like the
    /// two-argument overload.
    /// </summary>
    public static void ConfigureCtf(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureCtf(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ctf>(entity =>
        {
            // The key order is CtfTipo then CtfCod, and the self-referencing foreign key at the
            // end lists its columns in that same order. Reordering either side breaks the pairing.
            // Rows are unique per pair, so ("A","00001") and ("B","00001") can both exist.
            entity.HasKey(e => new { e.CtfTipo, e.CtfCod }).HasName("pk_ctf");

            entity.ToTable("CTF");

            // IsUnicode(false) together with IsFixedLength gives a fixed-width, non-Unicode column
            // of the stated length. As a SQL Server char column, it pads shorter values with
            // trailing spaces. For example, "12" stored in CTF_COD reads back with three spaces
            // appended.
            entity.Property(e => e.CtfTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_TIPO");
            entity.Property(e => e.CtfCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_COD");
            entity.Property(e => e.CtfCateg)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_CATEG");
            // The explicit numeric(6, 0) store type allows whole numbers of up to six digits, so
            // values above 999999 do not fit the column.
            entity.Property(e => e.CtfCctCod1)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CTF_CCT_COD1");
            entity.Property(e => e.CtfCctCod2)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CTF_CCT_COD2");
            entity.Property(e => e.CtfCfoCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_CFO_COD");
            entity.Property(e => e.CtfCtfCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_CTF_COD");
            entity.Property(e => e.CtfCtfTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_CTF_TIPO");
            // When an inserted Ctf leaves CtfDelLogica null, EF omits the column from the INSERT
            // and the database fills in "N". An explicit value is sent as given.
            entity.Property(e => e.CtfDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("CTF_DEL_LOGICA");
            entity.Property(e => e.CtfEspCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_ESP_COD");
            entity.Property(e => e.CtfGeapLocalAtend)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_GEAP_LOCAL_ATEND");
            entity.Property(e => e.CtfGolden)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_GOLDEN");
            entity.Property(e => e.CtfGrupoPmmg)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_GRUPO_PMMG");
            entity.Property(e => e.CtfIndGases)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_IND_GASES");
            // The same database default of "N" applies here on insert when CtfIndLab is null.
            entity.Property(e => e.CtfIndLab)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("CTF_IND_LAB");
            entity.Property(e => e.CtfIndMed)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_IND_MED");
            entity.Property(e => e.CtfIndRateioPacs)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ctf_ind_rateio_pacs");
            entity.Property(e => e.CtfIndRhpRepBase)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_IND_RHP_REP_BASE");
            // No length or column type is given, so the store type follows from the property's CLR
            // type.
            entity.Property(e => e.CtfLimiteExecDia)
                .HasColumnName("CTF_LIMITE_EXEC_DIA");
            entity.Property(e => e.CtfNfdet)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_NFDET");
            // Unlike the columns around it, this one is not fixed-length, so it holds up to 50
            // non-Unicode characters without padding.
            entity.Property(e => e.CtfNftxtf)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CTF_NFTXTF");
            entity.Property(e => e.CtfNome)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_NOME");
            entity.Property(e => e.CtfOrdem)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CTF_ORDEM");
            entity.Property(e => e.CtfOrdemMarc)
                .HasColumnName("CTF_ORDEM_MARC");
            entity.Property(e => e.CtfTituloAgendaOcup)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_TITULO_AGENDA_OCUP");
            entity.Property(e => e.CtfTpMatPlanserv)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CTF_TP_MAT_PLANSERV");

            // Links each row to the parent CTF row whose (CtfTipo, CtfCod) equals this row's
            // (CtfCtfTipo, CtfCtfCod). InverseCtfNavigation collects the rows that point back to a
            // given parent. EF uses ctf_ctf_fk as the constraint name.
            entity.HasOne(d => d.CtfNavigation).WithMany(p => p.InverseCtfNavigation)
                .HasForeignKey(d => new { d.CtfCtfTipo, d.CtfCtfCod })
                .HasConstraintName("ctf_ctf_fk");
        });
    }
}
