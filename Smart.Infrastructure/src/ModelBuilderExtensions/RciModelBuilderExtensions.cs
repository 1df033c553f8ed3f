/*
 * Maps the Rci entity onto the "rci" table for EF Core and registers the CTH_LOG_SEQ sequence on
 * the same model. Both ConfigureRci overloads forward to Configure, and the parameterless one
 * supplies "image". Configure sets a nonclustered two-column key, five named secondary indexes and
 * the column names and store types. It also sets a self-reference in which a row points at another
 * rci row through RciRciSerie and RciRciNum. The key and every index use fill factor 80.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class RciModelBuilderExtensions
{
    /// <summary>
    /// Entry point for callers that have no binary type to choose; it is equivalent to
    /// ConfigureRci(modelBuilder, "image").
    /// </summary>
    public static void ConfigureRci(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    
    public static void ConfigureRci(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Rci>(entity =>
        {
            // The key is nonclustered, so the table's physical row order is not tied to (RciSerie,
            // RciNum). Fill factor 80 leaves about 20% free space on each index page when the
            // index is built or rebuilt, which trades space for fewer page splits on inserts.
            entity.HasKey(e => new { e.RciSerie, e.RciNum })
                .IsClustered(false)
                .HasFillFactor(80);

            entity.ToTable("rci");

            // Index names are given explicitly, so the generated schema keeps these names instead
            // of EF Core's defaults.
            entity.HasIndex(e => e.RciDthrFim, "rci_dthr_fim_idx")
                .HasFillFactor(80);

            entity.HasIndex(e => e.RciDthrIni, "rci_dthr_ini_idx")
                .HasFillFactor(80);

            entity.HasIndex(e => new { e.RciOsmSerie, e.RciOsmNum }, "rci_osm_idx")
                .HasFillFactor(80);

            entity.HasIndex(e => e.RciPacReg, "rci_pac_idx")
                .HasFillFactor(80);

            // Covers the two foreign-key columns of the self-reference below, in the same order as
            // the primary key (serie, then num), so lookups of a row's children can use it.
            entity.HasIndex(e => new { e.RciRciSerie, e.RciRciNum }, "rci_rci_idx")
                .HasFillFactor(80);

            entity.Property(e => e.RciSerie).HasColumnName("rci_serie");
            entity.Property(e => e.RciNum).HasColumnName("rci_num");
            entity.Property(e => e.RciCcihAntibProf)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_antib_prof");
            entity.Property(e => e.RciCcihAntibProf2)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_antib_prof_2");
            entity.Property(e => e.RciCcihAntibProf3)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_antib_prof_3");
            entity.Property(e => e.RciCcihAsa)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_asa");
            entity.Property(e => e.RciCcihBulMed)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_bul_med");
            entity.Property(e => e.RciCcihBulMed2)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_bul_med_2");
            entity.Property(e => e.RciCcihBulMed3)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_bul_med_3");
            // Properties without further configuration keep the store type EF Core infers from the
            // CLR type; only the column name is set.
            entity.Property(e => e.RciCcihCircDuracao).HasColumnName("rci_ccih_circ_duracao");
            entity.Property(e => e.RciCcihCircEc)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_circ_ec");
            // SQL Server datetime stores to roughly 3 ms precision and starts in 1753. A DateTime
            // with finer ticks is rounded on save, and earlier values are rejected.
            entity.Property(e => e.RciCcihDtFimFecha)
                .HasColumnType("datetime")
                .HasColumnName("rci_ccih_dt_fim_fecha");
            entity.Property(e => e.RciCcihDtIniIncisao)
                .HasColumnType("datetime")
                .HasColumnName("rci_ccih_dt_ini_incisao");
            entity.Property(e => e.RciCcihGrauContam)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_grau_contam");
            entity.Property(e => e.RciCcihIndInfectada)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_ind_infectada");
            entity.Property(e => e.RciCcihNyha)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_nyha");
            entity.Property(e => e.RciCcihProtese)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_protese");
            entity.Property(e => e.RciCcihSitCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_sit_cod");
            entity.Property(e => e.RciCcihTrauma)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ccih_trauma");
            entity.Property(e => e.RciCnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_cnv_cod");
            entity.Property(e => e.RciDthrFim)
                .HasColumnType("datetime")
                .HasColumnName("rci_dthr_fim");
            entity.Property(e => e.RciDthrIni)
                .HasColumnType("datetime")
                .HasColumnName("rci_dthr_ini");
            entity.Property(e => e.RciHspNum).HasColumnName("rci_hsp_num");
            entity.Property(e => e.RciIndRelatAlta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ind_relat_alta");
            entity.Property(e => e.RciIndUrg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ind_urg");
            entity.Property(e => e.RciIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_ind_verao");
            entity.Property(e => e.RciLateralidade)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_lateralidade");
            entity.Property(e => e.RciLocCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_loc_cod");
            // This column is not fixed-length, so it maps to varchar(1000): values of up to 1000
            // single-byte characters are stored without padding.
            entity.Property(e => e.RciObs)
                .HasMaxLength(1000)
                .IsUnicode(false)
                .HasColumnName("rci_obs");
            entity.Property(e => e.RciOsmNum).HasColumnName("rci_osm_num");
            entity.Property(e => e.RciOsmSerie).HasColumnName("rci_osm_serie");
            entity.Property(e => e.RciPacReg).HasColumnName("rci_pac_reg");
            entity.Property(e => e.RciPacVersao).HasColumnName("rci_pac_versao");
            entity.Property(e => e.RciPartograma)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_partograma");
            // numeric(5, 0) holds whole numbers of at most five digits: 12345 fits, but 123456
            // does not.
            entity.Property(e => e.RciPorte)
                .HasColumnType("numeric(5, 0)")
                .HasColumnName("rci_porte");
            entity.Property(e => e.RciPsvCod).HasColumnName("rci_psv_cod");
            entity.Property(e => e.RciPsvSolic).HasColumnName("rci_psv_solic");
            entity.Property(e => e.RciRciNum).HasColumnName("rci_rci_num");
            entity.Property(e => e.RciRciSerie).HasColumnName("rci_rci_serie");
            entity.Property(e => e.RciSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_smk_cod");
            entity.Property(e => e.RciSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_smk_tipo");
            // Upper-case column names are passed verbatim, so they must match the database name
            // exactly where its collation is case-sensitive.
            entity.Property(e => e.RciTempoPreparoFim)
                .HasColumnType("datetime")
                .HasColumnName("RCI_TEMPO_PREPARO_FIM");
            entity.Property(e => e.RciTempoPreparoIni)
                .HasColumnType("datetime")
                .HasColumnName("RCI_TEMPO_PREPARO_INI");
            entity.Property(e => e.RciTipoAnest)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_tipo_anest");
            entity.Property(e => e.RciTissTecnica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_tiss_tecnica");
            entity.Property(e => e.RciUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("rci_utc");
            entity.Property(e => e.RciViaAcesso)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rci_via_acesso");

            // This is a self-referencing one-to-many relationship. RciNavigation is the referenced
            // rci row, whose key (RciSerie, RciNum) is matched by this row's (RciRciSerie,
            // RciRciNum), and InverseRciNavigation collects the rows that point at it. Whether the
            // relationship is required follows from the nullability of those two properties on the
            // entity. The constraint is named rci_rci_fk so its name stays stable.
            entity.HasOne(d => d.RciNavigation).WithMany(p => p.InverseRciNavigation)
                .HasForeignKey(d => new { d.RciRciSerie, d.RciRciNum })
                .HasConstraintName("rci_rci_fk");
        });

        // The sequence is declared on the model rather than on the entity. With no further
        // options, EF Core creates it as a bigint sequence that starts at 1 and steps by 1.
        // Because it sits inside Configure, it is added whenever Rci is configured, and nothing in
        // this method draws values from it.
        modelBuilder.HasSequence("CTH_LOG_SEQ");
    }
}
