/*
 * Maps the Fle entity onto the FLE table for Entity Framework Core: a four-column composite
 * primary key, a secondary index, explicit column names and store types, string width and encoding
 * rules, one database default, and five many-to-one relationships. Both ConfigureFle overloads
 * forward to Configure, which puts everything into a single Entity<Fle> builder callback. It must
 * run while the ModelBuilder is still being built, before the model is finalized. Column names mix
 * upper and lower case exactly as written, and they must match the physical table on stores that
 * compare identifiers case-sensitively.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class FleModelBuilderExtensions
    {
        /// <summary>
        /// Overload for callers with no binary type of their own; it supplies the string "image" as
        /// the type argument.
        /// </summary>
        public static void ConfigureFle(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        /// <summary>
        /// Passes the caller's type string to Configure unchanged.
        /// </summary>
        public static void ConfigureFle(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        /// <summary>
        /// Also a public extension, so callers can reach it directly without going through
        /// ConfigureFle. Entity&lt;Fle&gt; returns the builder for the same entity type on every
        /// call, so a second call on one ModelBuilder reapplies the same settings rather than
        /// adding a second mapping.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Fle>(entity =>
            {
                // A row is identified only by all four values together. Two rows with the same
                // patient and arrival time but a different FleStrCod are separate rows. Changing
                // any of these properties on a tracked entity means changing its key.
                entity.HasKey(e => new { e.FleDthrChegada, e.FlePsvCod, e.FleStrCod, e.FlePacReg })
                    .HasName("fle_pk");

                entity.ToTable("FLE");

                // Leads with FlePacReg, so it serves lookups by patient that the primary key,
                // which leads with the arrival time, cannot. No IsUnique is set, so duplicate
                // combinations are allowed by this index.
                entity.HasIndex(e => new { e.FlePacReg, e.FlePsvCod, e.FleDthrChegada }, "fle_pac_idx");

                // Stored as datetime rather than a provider default. This value is the first key
                // column, so two arrivals that the store rounds to the same value collide if the
                // other three key parts match.
                entity.Property(e => e.FleDthrChegada)
                    .HasColumnType("datetime")
                    .HasColumnName("FLE_DTHR_CHEGADA");

                entity.Property(e => e.FlePsvCod).HasColumnName("FLE_PSV_COD");

                // Non-Unicode, fixed width of three characters. Besides being a key part, it is
                // the foreign key for FleStrCodNavigation, so its width must match the referenced
                // key. Fixed-width columns are padded by the store, so "AB" is kept as "AB ".
                entity.Property(e => e.FleStrCod)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .HasColumnName("FLE_STR_COD");

                entity.Property(e => e.FlePacReg).HasColumnName("FLE_PAC_REG");

                // One-character fixed flag column. The same IsUnicode(false), IsFixedLength() and
                // HasMaxLength(1) pattern recurs on the other single-letter flags below.
                entity.Property(e => e.FleAtdLocal)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .HasColumnName("fle_atd_local");

                entity.Property(e => e.FleAtdTipo)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .HasColumnName("fle_atd_tipo");

                entity.Property(e => e.FleBip)
                    .IsUnicode(false)
                    .HasMaxLength(30)
                    .HasColumnName("FLE_BIP");

                entity.Property(e => e.FleCor)
                    .IsUnicode(false)
                    .HasMaxLength(15)
                    .HasColumnName("FLE_COR");

                entity.Property(e => e.FleDthrAtendimento)
                    .HasColumnType("datetime")
                    .HasColumnName("FLE_DTHR_ATENDIMENTO");

                entity.Property(e => e.FleDthrChegadaAgm)
                    .HasColumnType("datetime")
                    .HasColumnName("fle_dthr_chegada_agm");

                entity.Property(e => e.FleDthrChegadaInicial)
                    .HasColumnType("datetime")
                    .HasColumnName("FLE_DTHR_CHEGADA_INICIAL");

                entity.Property(e => e.FleDthrFinal)
                    .HasColumnType("datetime")
                    .HasColumnName("FLE_DTHR_FINAL");

                entity.Property(e => e.FleDthrHoraAguardo)
                    .HasColumnType("datetime")
                    .HasColumnName("FLE_DTHR_HORA_AGUARDO");

                entity.Property(e => e.FleDthrInicioSeq)
                    .HasColumnType("datetime")
                    .HasColumnName("FLE_DTHR_INICIO_SEQ");

                entity.Property(e => e.FleDthrMarcada)
                    .HasColumnType("datetime")
                    .HasColumnName("FLE_DTHR_MARCADA");

                entity.Property(e => e.FleDthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("FLE_DTHR_REG");

                // Mapped as an ordinary column. The entity's identity comes from the composite key
                // above, not from this property.
                entity.Property(e => e.FleId).HasColumnName("FLE_ID");

                entity.Property(e => e.FleIdFilaSolicitacaoRd).HasColumnName("fle_id_fila_solicitacao_rd");

                entity.Property(e => e.FleIdUsr).HasColumnName("FLE_ID_USR");

                entity.Property(e => e.FleIndOcupado)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .HasColumnName("FLE_IND_OCUPADO");

                // Same three-character fixed, non-Unicode shape as FleStrCod. It is also the
                // foreign key for FleLocCodNavigation.
                entity.Property(e => e.FleLocCod)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .HasColumnName("FLE_LOC_COD");

                entity.Property(e => e.FleMarcExtra)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .HasColumnName("FLE_MARC_EXTRA");

                entity.Property(e => e.FleMflRetorno)
                    .IsUnicode(false)
                    .HasMaxLength(100)
                    .HasColumnName("FLE_MFL_RETORNO");

                // Unbounded text type, so no HasMaxLength applies here or to FleObsPsv.
                entity.Property(e => e.FleObs)
                    .HasColumnType("text")
                    .HasColumnName("FLE_OBS");

                entity.Property(e => e.FleObsPsv)
                    .HasColumnType("text")
                    .HasColumnName("FLE_OBS_PSV");

                // numeric(4, 0) allows whole numbers of at most four digits. For example, 9999
                // fits, while 10000 is rejected by the store.
                entity.Property(e => e.FleOrdem)
                    .HasColumnType("numeric(4, 0)")
                    .HasColumnName("FLE_ORDEM");

                entity.Property(e => e.FleOsmNum).HasColumnName("FLE_OSM_NUM");

                entity.Property(e => e.FleOsmSerie).HasColumnName("FLE_OSM_SERIE");

                entity.Property(e => e.FlePacNome)
                    .IsUnicode(false)
                    .HasMaxLength(255)
                    .HasColumnName("fle_pac_nome");

                entity.Property(e => e.FlePreferencial)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .HasColumnName("FLE_PREFERENCIAL");

                entity.Property(e => e.FleProced)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .HasColumnName("FLE_PROCED");

                entity.Property(e => e.FlePsvResp).HasColumnName("FLE_PSV_RESP");

                entity.Property(e => e.FlePsvTPrefixo)
                    .IsUnicode(false)
                    .HasMaxLength(5)
                    .HasColumnName("fle_psv_t_prefixo");

                entity.Property(e => e.FleRetorno)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .HasColumnName("fle_retorno");

                entity.Property(e => e.FleRiscoQueda)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .HasColumnName("fle_risco_queda");

                entity.Property(e => e.FleSmaNum).HasColumnName("FLE_SMA_NUM");

                entity.Property(e => e.FleSmaSerie).HasColumnName("FLE_SMA_SERIE");

                entity.Property(e => e.FleSmmNum).HasColumnName("FLE_SMM_NUM");

                entity.Property(e => e.FleStatus)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .HasColumnName("FLE_STATUS");

                entity.Property(e => e.FleTolifeEpisode).HasColumnName("fle_tolife_episode");

                // The three user columns share a fixed ten-character width. Only FleUsrLogin is
                // tied to a relationship below.
                entity.Property(e => e.FleUsrAtendimento)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .HasColumnName("FLE_USR_ATENDIMENTO");

                entity.Property(e => e.FleUsrFinal)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .HasColumnName("FLE_USR_FINAL");

                entity.Property(e => e.FleUsrLogin)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .HasColumnName("FLE_USR_LOGIN");

                entity.Property(e => e.FleVersao)
                    .IsUnicode(false)
                    .HasMaxLength(30)
                    .HasColumnName("FLE_VERSAO");

                // Because a database default is declared, EF leaves this column out of an INSERT
                // when the property holds its CLR default. A new Fle whose FleVulneravel is null
                // is therefore stored as "N", not as NULL.
                entity.Property(e => e.FleVulneravel)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .HasDefaultValue("N")
                    .HasColumnName("fle_vulneravel");

                entity.Property(e => e.FleAgmId).HasColumnName("fle_agm_id");

                // No OnDelete is given here, so EF's default delete behavior for this relationship
                // applies. The other four relationships all declare ClientSetNull explicitly.
                entity.HasOne(d => d.FleLocCodNavigation)
                    .WithMany(p => p.Fles)
                    .HasForeignKey(d => d.FleLocCod)
                    .HasConstraintName("fle_loc_fk");

                // ClientSetNull means that when a tracked principal is deleted, EF sets the
                // foreign key to null on the tracked dependents, and the database constraint is
                // not configured to cascade.
                entity.HasOne(d => d.FlePacRegNavigation)
                    .WithMany(p => p.Fles)
                    .HasForeignKey(d => d.FlePacReg)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fle_pac_fk");

                // FlePsvCod is both a composite-key part and the foreign key for
                // FlePsvCodNavigation. The principal's Fles collection lists every Fle that points
                // to it.
                entity.HasOne(d => d.FlePsvCodNavigation)
                    .WithMany(p => p.Fles)
                    .HasForeignKey(d => d.FlePsvCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fle_psv_fk");

                entity.HasOne(d => d.FleStrCodNavigation)
                    .WithMany(p => p.Fles)
                    .HasForeignKey(d => d.FleStrCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fle_str_fk");

                // Links the fixed ten-character FleUsrLogin to the user navigation. The referenced
                // key must accept the same padded width for rows to match.
                entity.HasOne(d => d.FleUsrLoginNavigation)
                    .WithMany(p => p.Fles)
                    .HasForeignKey(d => d.FleUsrLogin)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fle_usr_fk");
            });
        }
    }
}
