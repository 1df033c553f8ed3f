/*
 * Maps the Cid entity onto the cid table for Entity Framework Core: its two-column key, three
 * secondary indexes, and each column's name, size, character type and default. Both ConfigureCid
 * overloads forward to Configure, which records everything through a single Entity<Cid> builder;
 * the parameterless overload passes "image" as the binary type. It must run while the ModelBuilder
 * is still building the model, before the model is finalized.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
	public static class CidModelBuilderExtensions
	{
		public static void ConfigureCid(this ModelBuilder modelBuilder)
		{
			Configure(modelBuilder, "image");
		}
		public static void ConfigureCid(this ModelBuilder modelBuilder, string tipoBinario)
		{
			Configure(modelBuilder, tipoBinario);
		}

		/// <summary>
		/// Each configuration class here declares Configure with this same extension signature, so
		/// it is reached through a plain static call. Extension syntax such as
		/// modelBuilder.Configure("image") would be ambiguous once more than one of these classes
		/// is in scope.
		/// </summary>
		public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
		{
            
            modelBuilder.Entity<Cid>(entity =>
            {
                // Composite key: a row is identified by code plus type, so the same code can
                // appear once per type. For example, ("ABC", "1") and ("ABC", "2") are two
                // distinct rows. The key's column order follows the order of the anonymous object.
                entity.HasKey(e => new { e.CidCod, e.CidTip })
                    .HasName("pk_cid");

                entity.ToTable("cid");

                // A fill factor of 80 (SQL Server provider) leaves about 20% free space in each
                // leaf page when the index is built, which reduces page splits as rows are
                // inserted.
                entity.HasIndex(e => e.CidIndUsual, "cid_ind_usual_idx")
                    .HasFillFactor(80);

                entity.HasIndex(e => e.CidNome, "cid_nome_idx")
                    .HasFillFactor(80);

                entity.HasIndex(e => e.CidTip, "cid_tip_idx")
                    .HasFillFactor(80);

                // Fixed-length non-Unicode columns map to char(n), and SQL Server pads shorter
                // values with spaces. A code "A1" is stored and read back as "A1" followed by six
                // spaces. SQL comparisons ignore trailing spaces, but C# string equality does not.
                entity.Property(e => e.CidCod)
                    .HasColumnName("cid_cod")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CidTip)
                    .HasColumnName("cid_tip")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CidAgravo)
                    .HasColumnName("cid_agravo")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CidApelido)
                    .HasColumnName("cid_apelido")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.CidBmp)
                    .HasColumnName("cid_bmp")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CidCodGrupo)
                    .HasColumnName("cid_cod_grupo")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.CidCodSistema)
                    .HasColumnName("cid_cod_sistema")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Database default: when EF inserts a row whose value here is null, it leaves the
                // column out of the INSERT and the server stores "N".
                entity.Property(e => e.CidDelLogica)
                    .HasColumnName("cid_del_logica")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N");

                entity.Property(e => e.CidIdioma)
                    .HasColumnName("cid_idioma")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.CidIndOnco)
                    .HasColumnName("cid_ind_onco")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CidIndPermanente)
                    .HasColumnName("cid_ind_permanente")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CidIndUsual)
                    .HasColumnName("cid_ind_usual")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // This column is varchar(1) rather than fixed-length like the neighbouring
                // one-character indicators, so its values are not space-padded.
                entity.Property(e => e.CidIndVerao)
                    .HasColumnName("cid_ind_verao")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.CidMnemonic)
                    .HasColumnName("cid_mnemonic")
                    .HasMaxLength(8)
                    .IsUnicode(false);

                // No length or type is set for cid_n1 and cid_n2, so their column types come from
                // the CLR property types under the provider's conventions.
                entity.Property(e => e.CidN1).HasColumnName("cid_n1");

                entity.Property(e => e.CidN2).HasColumnName("cid_n2");

                // The indexed name column is char(255), so each name read back is padded with
                // spaces to 255 characters. Text in cid_nome_old and cid_nome_original is varchar
                // and is not padded.
                entity.Property(e => e.CidNome)
                    .HasColumnName("cid_nome")
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CidNomeOld)
                    .HasColumnName("cid_nome_old")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.CidNomeOriginal)
                    .HasColumnName("cid_nome_original")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                // numeric(6, 0) holds whole numbers of up to six digits, from -999999 to 999999.
                entity.Property(e => e.CidQstCod)
                    .HasColumnName("cid_qst_cod")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.CidResAcao)
                    .HasColumnName("cid_res_acao")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // Default "A" is applied when the value is null at insert, in the same way as for
                // cid_del_logica.
                entity.Property(e => e.CidSexo)
                    .HasColumnName("cid_sexo")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("A");

                // Three characters, fixed-length: a one- or two-character value is space-padded to
                // three.
                entity.Property(e => e.CidSexoAcao)
                    .HasColumnName("cid_sexo_acao")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CidTipSistema)
                    .HasColumnName("cid_tip_sistema")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.CidUtc)
                    .HasColumnName("cid_utc")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.CidVersao)
                    .HasColumnName("cid_versao")
                    .HasMaxLength(50)
                    .IsUnicode(false);
            });
		}

	}
}
