/*
 * Maps the Fle entity onto the FLE table for Entity Framework Core: a four-part primary key, one
 * secondary index, the column name and store type of each mapped property, and five foreign-key
 * relationships that each point back to a Fles collection on another entity. Both ConfigureFle
 * overloads only forward to Configure, and the parameterless one passes the string "image". All of
 * it must run while the model is being built, such as from a DbContext's OnModelCreating. Column
 * names keep the mixed upper and lower case written here, which matters where the database treats
 * identifiers case-sensitively.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class FleModelBuilderExtensions
{
    /// <summary>Overload with the default binary type for image columns.</summary>
    public static void ConfigureFle(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>Full configuration entry point with an explicit binary column type.</summary>
    public static void ConfigureFle(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Entity&lt;Fle&gt; returns the existing builder for the type, so a second call on the same
    /// ModelBuilder reconfigures the one Fle entity instead of adding another, and later settings
    /// replace earlier ones.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Fle>(entity =>
        {
            // The order of the anonymous-type members sets the key column order in generated
            // schema. Two rows may share the same three codes as long as their arrival timestamps
            // differ.
            entity.HasKey(e => new { e.FleDthrChegada, e.FlePsvCod, e.FleStrCod, e.FlePacReg })
                .HasName("fle_pk");
            entity.Property(e => e.FleNome).HasColumnName("FLE_NOME");
            entity.Property(e => e.FleCod).HasColumnName("FLE_COD");

            // ToTable can come after the key and property calls because the lambda only records
            // configuration on the builder.
            entity.ToTable("FLE");

            // The index is not unique, since IsUnique is not called. Its leading column is
            // FlePacReg, so it helps queries that filter on that column first, and a filter on
            // FlePsvCod alone cannot seek on it.
            entity.HasIndex(e => new { e.FlePacReg, e.FlePsvCod, e.FleDthrChegada }, "fle_pac_idx");

            // The explicit "datetime" type replaces the provider's default date-time type, so the
            // stored precision is that of "datetime", not of the CLR DateTime.
            entity.Property(e => e.FleDthrChegada)
                .HasColumnType("datetime")
                .HasColumnName("FLE_DTHR_CHEGADA");
            entity.Property(e => e.FlePsvCod).HasColumnName("FLE_PSV_COD");
            // IsFixedLength with a maximum length of 3 and no Unicode gives a char(3)-style
            // column. Databases that pad such columns return "AB" as "AB ", so comparisons in code
            // must allow for trailing spaces.
            entity.Property(e => e.FleStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FLE_STR_COD");
            entity.Property(e => e.FlePacReg).HasColumnName("FLE_PAC_REG");
            entity.Property(e => e.FleAtdLocal)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("fle_atd_local");
            entity.Property(e => e.FleAtdTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("fle_atd_tipo");
            // Without IsFixedLength this is a variable-length column up to 30 characters and
            // values are stored unpadded. The length limit is enforced by the database on save,
            // not checked by EF Core beforehand.
            entity.Property(e => e.FleBip)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("FLE_BIP");
            entity.Property(e => e.FleCor)
                .HasMaxLength(15)
                .IsUnicode(false)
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
            // Properties configured with only a column name take their store type, nullability and
            // length from EF Core conventions for the property's CLR type.
            entity.Property(e => e.FleId).HasColumnName("FLE_ID");
            entity.Property(e => e.FleIdFilaSolicitacaoRd)
                .HasColumnName("fle_id_fila_solicitacao_rd");
            entity.Property(e => e.FleIdUsr).HasColumnName("FLE_ID_USR");
            entity.Property(e => e.FleIndOcupado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FLE_IND_OCUPADO");
            entity.Property(e => e.FleLocCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FLE_LOC_COD");
            entity.Property(e => e.FleMarcExtra)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FLE_MARC_EXTRA");
            entity.Property(e => e.FleMflRetorno)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("FLE_MFL_RETORNO");
            // The "text" type carries no length limit in this mapping, unlike the varchar-style
            // columns around it.
            entity.Property(e => e.FleObs)
                .HasColumnType("text")
                .HasColumnName("FLE_OBS");
            entity.Property(e => e.FleObsPsv)
                .HasColumnType("text")
                .HasColumnName("FLE_OBS_PSV");
            // numeric(4, 0) holds whole numbers of up to four digits, so 9999 fits and 10000 fails
            // when saved.
            entity.Property(e => e.FleOrdem)
                .HasColumnType("numeric(4, 0)")
                .HasColumnName("FLE_ORDEM");
            entity.Property(e => e.FleOsmNum).HasColumnName("FLE_OSM_NUM");
            entity.Property(e => e.FleOsmSerie).HasColumnName("FLE_OSM_SERIE");
            entity.Property(e => e.FlePacNome)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("fle_pac_nome");
            entity.Property(e => e.FlePreferencial)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FLE_PREFERENCIAL");
            entity.Property(e => e.FleProced)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FLE_PROCED");
            entity.Property(e => e.FlePsvResp).HasColumnName("FLE_PSV_RESP");
            entity.Property(e => e.FlePsvTPrefixo)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("fle_psv_t_prefixo");
            entity.Property(e => e.FleRetorno)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("fle_retorno");
            entity.Property(e => e.FleRiscoQueda)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("fle_risco_queda");
            entity.Property(e => e.FleSmaNum).HasColumnName("FLE_SMA_NUM");
            entity.Property(e => e.FleSmaSerie).HasColumnName("FLE_SMA_SERIE");
            entity.Property(e => e.FleSmmNum).HasColumnName("FLE_SMM_NUM");
            entity.Property(e => e.FleStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FLE_STATUS");
            entity.Property(e => e.FleTolifeEpisode)
                .HasColumnName("fle_tolife_episode");
            entity.Property(e => e.FleUsrAtendimento)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FLE_USR_ATENDIMENTO");
            entity.Property(e => e.FleUsrFinal)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FLE_USR_FINAL");
            entity.Property(e => e.FleUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FLE_USR_LOGIN");
            entity.Property(e => e.FleVersao)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("FLE_VERSAO");
            // With HasDefaultValue, EF Core leaves the column out of the INSERT when the property
            // holds its CLR default, null for a string, so the database stores "N" and EF reads
            // that value back.
            entity.Property(e => e.FleVulneravel)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .IsFixedLength()
                .HasColumnName("fle_vulneravel");
            entity.Property(e => e.FleAgmId).HasColumnName("fle_agm_id");

            // No OnDelete is given for this relationship, so EF Core's convention for the FK's
            // nullability sets what happens to tracked Fle rows when their location is deleted.
            entity.HasOne(d => d.FleLocCodNavigation).WithMany(p => p.Fles)
                .HasForeignKey(d => d.FleLocCod)
                .HasConstraintName("fle_loc_fk");

            // ClientSetNull makes EF Core set FlePacReg to null only on Fle rows it is tracking
            // when the patient is deleted. The database constraint gets no cascading action, so
            // deleting a principal that still has untracked Fle rows fails at the database.
            entity.HasOne(d => d.FlePacRegNavigation).WithMany(p => p.Fles)
                .HasForeignKey(d => d.FlePacReg)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fle_pac_fk");

            // Same ClientSetNull rule as the patient link: only tracked Fle rows get FlePsvCod
            // cleared when the principal is deleted.
            entity.HasOne(d => d.FlePsvCodNavigation).WithMany(p => p.Fles)
                .HasForeignKey(d => d.FlePsvCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fle_psv_fk");

            // FleStrCod is both a key column and this foreign key, so its fixed char(3) mapping
            // must match the type of the principal key it references.
            entity.HasOne(d => d.FleStrCodNavigation).WithMany(p => p.Fles)
                .HasForeignKey(d => d.FleStrCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fle_str_fk");

            // FleUsrLogin, fixed at 10 characters, links to the user entity. The same
            // ClientSetNull behavior applies: only tracked rows are changed in memory before
            // SaveChanges runs.
            entity.HasOne(d => d.FleUsrLoginNavigation).WithMany(p => p.Fles)
                .HasForeignKey(d => d.FleUsrLogin)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fle_usr_fk");
        });
    }
}
