/*
 * Maps the Ctf entity onto the CTF table for Entity Framework Core, setting its composite key,
 * column names, sizes and types, two database defaults and a link from each row to another Ctf
 * row. Both ConfigureCtf overloads forward to Configure, which registers everything in one
 * Entity<Ctf> call. It must run on the ModelBuilder while the model is being built, before the
 * model is finalized.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class CtfModelBuilderExtensions
    {
        /// <summary>
        /// Entry point with no arguments; it passes the fixed value "image" as tipoBinario, so it
        /// gives the same mapping as ConfigureCtf(modelBuilder, "image").
        /// </summary>
        public static void ConfigureCtf(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureCtf(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Configure is itself an extension method on ModelBuilder, so it can be called directly as
        /// well as through ConfigureCtf. Calling it twice for one model reapplies the same settings
        /// to the same Ctf entity type.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Ctf>(entity =>
            {
                // The key order is Tipo then Cod. The foreign key at the end lists its columns in
                // this same order, so any change here must be mirrored there.
                entity.HasKey(e => new { e.CtfTipo, e.CtfCod })
                    .HasName("pk_ctf");

                entity.ToTable("CTF");

                entity.Property(e => e.CtfTipo)
                    .HasColumnName("CTF_TIPO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // HasMaxLength with IsUnicode(false) and IsFixedLength gives a fixed-size
                // non-Unicode column, char(5) on SQL Server. Such columns are padded with spaces,
                // so a code "AB" is read back as "AB   ".
                entity.Property(e => e.CtfCod)
                    .HasColumnName("CTF_COD")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfCateg)
                    .HasColumnName("CTF_CATEG")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                // numeric(6, 0) holds whole numbers of at most six digits, from -999999 to 999999.
                // Saving a larger value fails at the database.
                entity.Property(e => e.CtfCctCod1)
                    .HasColumnName("CTF_CCT_COD1")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.CtfCctCod2)
                    .HasColumnName("CTF_CCT_COD2")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.CtfCfoCod)
                    .HasColumnName("CTF_CFO_COD")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfCtfCod)
                    .HasColumnName("CTF_CTF_COD")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfCtfTipo)
                    .HasColumnName("CTF_CTF_TIPO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // HasDefaultValue makes EF leave this column out of an INSERT when the property is
                // null, so the database fills in "N". An explicit value is sent unchanged.
                entity.Property(e => e.CtfDelLogica)
                    .HasColumnName("CTF_DEL_LOGICA")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N");

                entity.Property(e => e.CtfEspCod)
                    .HasColumnName("CTF_ESP_COD")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfGeapLocalAtend)
                    .HasColumnName("CTF_GEAP_LOCAL_ATEND")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfGolden)
                    .HasColumnName("CTF_GOLDEN")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfGrupoPmmg)
                    .HasColumnName("CTF_GRUPO_PMMG")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfIndGases)
                    .HasColumnName("CTF_IND_GASES")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfIndLab)
                    .HasColumnName("CTF_IND_LAB")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N");

                entity.Property(e => e.CtfIndMed)
                    .HasColumnName("CTF_IND_MED")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Unlike the other columns, this name is lower case. It must match the database
                // name exactly wherever the collation is case sensitive.
                entity.Property(e => e.CtfIndRateioPacs)
                    .HasColumnName("ctf_ind_rateio_pacs")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfIndRhpRepBase)
                    .HasColumnName("CTF_IND_RHP_REP_BASE")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // No type or length is set, so the column type follows the provider's convention
                // for the property's CLR type.
                entity.Property(e => e.CtfLimiteExecDia)
                    .HasColumnName("CTF_LIMITE_EXEC_DIA");

                entity.Property(e => e.CtfNfdet)
                    .HasColumnName("CTF_NFDET")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // This column has no IsFixedLength, so it stays variable-length and stores up to
                // 50 characters without padding.
                entity.Property(e => e.CtfNftxtf)
                    .HasColumnName("CTF_NFTXTF")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.CtfNome)
                    .HasColumnName("CTF_NOME")
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfOrdem)
                    .HasColumnName("CTF_ORDEM")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.CtfOrdemMarc)
                    .HasColumnName("CTF_ORDEM_MARC");

                entity.Property(e => e.CtfTituloAgendaOcup)
                    .HasColumnName("CTF_TITULO_AGENDA_OCUP")
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CtfTpMatPlanserv)
                    .HasColumnName("CTF_TP_MAT_PLANSERV")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // This is a self-reference. CtfCtfTipo and CtfCtfCod hold another Ctf row's
                // (CtfTipo, CtfCod) key, which exposes that row as CtfNavigation and all rows
                // pointing at it as InverseCtfNavigation.
                entity.HasOne(d => d.CtfNavigation)
                    .WithMany(p => p.InverseCtfNavigation)
                    .HasForeignKey(d => new { d.CtfCtfTipo, d.CtfCtfCod })
                    .HasConstraintName("ctf_ctf_fk");
            });
        }
    }
}
